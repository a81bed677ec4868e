/*
 * Represents one activity node of a tree view, filled from ActivityTreeViewData by
 * CopyFromViewData and exposed to bindings as properties and as a string indexer. CopyFromViewData
 * copies the scalar values through their setters, so only real changes raise notifications. It
 * then syncs the port, child-activity and extra-row collections with this node as parent, and
 * sorts child activities by Position and ports by Name. Every scalar setter also raises "Item[]",
 * so bindings that go through this[string] re-read their values. The constructor must wrap the
 * port and child collections before InitSubElements reads them.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// The ViewModel attribute pairs this class with ActivityTreeViewData, which is the type
    /// CopyFromViewData casts its argument to; any other ViewData type reaching that method fails
    /// the cast with an InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ActivityTreeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ActivityTreeViewModel : ViewModel
    {
        #region SubElements

        /// <summary>
        /// Assigned once, by InitSubElements in the constructor, and never replaced, so the
        /// SubElements getter needs no change notification.
        /// </summary>
        private ObservableCompositeList _subElements;

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Only stored here and announced on change; this class does not sort by it, since
        /// CopyFromViewData sorts by fixed keys (Position for activities, Name for ports).
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }


        /// <summary>
        /// Puts ports first and child activities second in one composite list; AdditionalChildRows
        /// is not part of it. This must run after the constructor has assigned ActivityPorts and
        /// ChildActivities, or null lists would be added.
        /// </summary>
        private void InitSubElements()
        {
            var observables = new ObservableCompositeList();
            observables.AddList(ActivityPorts);
            observables.AddList(ChildActivities);
            _subElements = observables;
        }

        /// <summary>
        /// Starts at Unknown, so the first assignment of any other criteria raises
        /// SubElementsSortCriteria.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;

        #endregion

        #region Child Collections

        /// <summary>
        /// The writable backing lists are private; callers only see the read-only wrappers built in
        /// the constructor, and changes come in through AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ActivityPortTreeViewModel> _activityPorts =
            new ViewModelCollection<ActivityPortTreeViewModel>();

        private readonly ViewModelCollection<ActivityTreeViewModel> _childActivities =
            new ViewModelCollection<ActivityTreeViewModel>();

        /// <summary>
        /// Typed as plain ViewModel, so AddChild accepts any view model kind for this list without
        /// a cast.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows =
            new ViewModelCollection<ViewModel>();

        #endregion

        /// <summary>
        /// The wrappers are created before InitSubElements because that method adds ActivityPorts
        /// and ChildActivities to the composite list; reversing the two steps would pass nulls.
        /// </summary>
        public ActivityTreeViewModel()
        {
            ActivityPorts = new ReadOnlyObservableCollection<ActivityPortTreeViewModel>(_activityPorts);
            ChildActivities = new ReadOnlyObservableCollection<ActivityTreeViewModel>(_childActivities);
            InitSubElements();
        }

        #region Own properties

        private string _name;
        /// <summary>
        /// Like most setters below, this one only acts when the value differs and then raises both
        /// its own name and "Item[]". "Item[]" is the indexer's property name, so XAML bindings
        /// such as [Name] refresh as well.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _stereoTypeName;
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
        /// The check compares array references, so a new array with the same bytes counts as a
        /// change and raises both events, while editing the bytes of the current array in place
        /// raises nothing.
        /// </summary>
        private byte[] _currentStateIcon;
        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            internal set
            {
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged("CurrentStateIcon");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _currentStateName;
        public string CurrentStateName
        {
            get { return _currentStateName; }
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged("CurrentStateName");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private EntityId _stereoTypeId;

        /// <summary>
        /// Unlike the plain setters, this one always stores the new value and always raises
        /// "Item[]". StereoTypeId itself is raised only when the id goes from null to non-null or
        /// changes beyond its version. Example: null to X raises both; X to X with a newer version
        /// raises only "Item[]".
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldStereoTypeId == null && _stereoTypeId != null)
                    || (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        private EntityId _currentStateId;

        /// <summary>
        /// Same rule as StereoTypeId: the value is always stored and "Item[]" always raised, while
        /// CurrentStateId is raised only when the id differs ignoring version or was null before.
        /// </summary>
        public EntityId CurrentStateId
        {
            get { return _currentStateId; }
            internal set
            {
                var oldCurrentStateId = _currentStateId;
                _currentStateId = value;
                if ((oldCurrentStateId == null && _currentStateId != null)
                    || (oldCurrentStateId != null && !oldCurrentStateId.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged("CurrentStateId");
                }
                FirePropertyChanged("Item[]");

            }
        }

        /// <summary>
        /// Set once in the constructor to a read-only view over _activityPorts, so it shows every
        /// later change to that list.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityPortTreeViewModel> ActivityPorts { get; private set; }

        public ReadOnlyObservableCollection<ActivityTreeViewModel> ChildActivities { get; private set; }

        private Dictionary<string, object> _additionalValues;
        /// <summary>
        /// The setter is private and compares references only. Giving it another dictionary with
        /// the same entries still notifies, while editing entries inside the current dictionary
        /// raises nothing, so "Item[]" bindings keep showing old values until a new dictionary is
        /// set.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                if (!ReferenceEquals(_additionalValues, value))
                {
                    _additionalValues = value;
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Lookup order matters: an AdditionalValues entry wins over a built-in property of the
        /// same name. For example, if AdditionalValues holds "Name" -&gt; "X", this returns "X",
        /// not Name. Keys match exactly and are case-sensitive. A null index throws
        /// ArgumentNullException from ContainsKey when the dictionary exists, and returns null when
        /// it does not. Value-typed properties come back boxed.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                if (index == "Name")
                    return Name;
                if (index == "StereoTypeName")
                    return StereoTypeName;
                if (index == "CurrentStateIcon")
                    return CurrentStateIcon;
                if (index == "CurrentStateName")
                    return CurrentStateName;
                if (index == "StereoTypeId")
                    return StereoTypeId;
                if (index == "CurrentStateId")
                    return CurrentStateId;
                if (index == "Position")
                    return Position;
                if (index == "StereoTypeHierarchy")
                    return StereoTypeHierarchy;
                if (index == "ActivityKind")
                    return ActivityKind;
                if (index == "TimeStamp")
                    return TimeStamp;
                if (index == "InternalPersonalPlannedCosts")
                    return InternalPersonalPlannedCosts;
                if (index == "InternalPersonalActualCosts")
                    return InternalPersonalActualCosts;
                if (index == "InternalPersonalPlannedCumulatedCosts")
                    return InternalPersonalPlannedCumulatedCosts;
                if (index == "ExternalPersonalPlannedCumulatedCosts")
                    return ExternalPersonalPlannedCumulatedCosts;
                if (index == "ExternalPersonalActualCosts")
                    return ExternalPersonalActualCosts;
                if (index == "ExternalPersonalPlannedCosts")
                    return ExternalPersonalPlannedCosts;
                if (index == "AdditionalPlannedCosts")
                    return AdditionalPlannedCosts;
                if (index == "AdditionalPlannedCumulatedCosts")
                    return AdditionalPlannedCumulatedCosts;
                if (index == "AdditionalActualCosts")
                    return AdditionalActualCosts;
                if (index == "AdditionalActualCumulatedCosts")
                    return AdditionalActualCumulatedCosts;
                if (index == "InternalPersonalActualCumulatedCosts")
                    return InternalPersonalActualCumulatedCosts;
                if (index == "ExternalPersonalActualCumulatedCosts")
                    return ExternalPersonalActualCumulatedCosts;
                if (index == "CumulatedBudget")
                    return CumulatedBudget;
                if (index == "DistributedBudget")
                    return DistributedBudget;
                if (index == "FreeBudget")
                    return FreeBudget;
                if (index == "RemainingInternalPersonalPlannedCosts")
                    return RemainingInternalPersonalPlannedCosts;
                if (index == "RemainingExternalPersonalPlannedCosts")
                    return RemainingExternalPersonalPlannedCosts;
                if (index == "RemainingAdditionalPlannedCosts")
                    return RemainingAdditionalPlannedCosts;
                if (index == "RemainingInternalPersonalCosts")
                    return RemainingInternalPersonalCosts;
                if (index == "RemainingExternalPersonalCosts")
                    return RemainingExternalPersonalCosts;
                if (index == "RemainingAdditionalPlannedCumulatedCosts")
                    return RemainingAdditionalPlannedCumulatedCosts;
                if (index == "AdditionalPlannedRemainingCosts")
                    return AdditionalPlannedRemainingCosts;
                // Unknown names give null, which looks the same to a caller as a known property
                // whose value is null.
                return null;
            }
        }

        /// <summary>
        /// Each read builds a new wrapper over the same list. The contents stay current, but two
        /// reads never return the same object.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
        }

        /// <summary>
        /// Returns a new list each call, in the order ports, child activities, extra rows. Later
        /// changes to the collections do not reach a list already returned.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var children = new List<ViewModel>();
            children.AddRange(_activityPorts.Cast<ViewModel>());
            children.AddRange(_childActivities.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Starts from the base class's children and appends the same three groups in the same
        /// order as GetTreeGridChildRows, so both walks see these children alike.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_activityPorts.Cast<ViewModel>());
            children.AddRange(_childActivities.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child to its list by the exact property name. The cast throws
        /// InvalidCastException if, for example, a non-port arrives under "ActivityPorts". Names
        /// that are not one of the three go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ActivityPorts")
                _activityPorts.Add((ActivityPortTreeViewModel)childViewModel);
            else if (propertyName == "ChildActivities")
                _childActivities.Add((ActivityTreeViewModel)childViewModel);
            else if (propertyName == "AdditionalChildRows")
                _additionalChildRows.Add(childViewModel);
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs on every branch, including the base one, so each child added here points back
            // to this node.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each scalar is assigned through its setter, so unchanged values stay quiet and changed
        /// ones raise their own name plus "Item[]". The collections are synced next, then
        /// AdditionalValues is set. The sorts run last so the final order follows Position and Name
        /// rather than the order of the view data.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var activityTreeViewData = (ActivityTreeViewData)viewData;
            Name = activityTreeViewData.Name;
            StereoTypeName = activityTreeViewData.StereoTypeName;
            CurrentStateIcon = activityTreeViewData.CurrentStateIcon;
            CurrentStateName = activityTreeViewData.CurrentStateName;
            StereoTypeId = activityTreeViewData.StereoTypeId;
            CurrentStateId = activityTreeViewData.CurrentStateId;
            Position = activityTreeViewData.Position;
            StereoTypeHierarchy = activityTreeViewData.StereoTypeHierarchy;
            ActivityKind = activityTreeViewData.ActivityKind;
            TimeStamp = activityTreeViewData.TimeStamp;
            InternalPersonalPlannedCosts = activityTreeViewData.InternalPersonalPlannedCosts;
            InternalPersonalActualCosts = activityTreeViewData.InternalPersonalActualCosts;
            InternalPersonalPlannedCumulatedCosts = activityTreeViewData.InternalPersonalPlannedCumulatedCosts;
            ExternalPersonalPlannedCumulatedCosts = activityTreeViewData.ExternalPersonalPlannedCumulatedCosts;
            ExternalPersonalActualCosts = activityTreeViewData.ExternalPersonalActualCosts;
            ExternalPersonalPlannedCosts = activityTreeViewData.ExternalPersonalPlannedCosts;
            AdditionalPlannedCosts = activityTreeViewData.AdditionalPlannedCosts;
            AdditionalPlannedCumulatedCosts = activityTreeViewData.AdditionalPlannedCumulatedCosts;
            AdditionalActualCosts = activityTreeViewData.AdditionalActualCosts;
            AdditionalActualCumulatedCosts = activityTreeViewData.AdditionalActualCumulatedCosts;
            InternalPersonalActualCumulatedCosts = activityTreeViewData.InternalPersonalActualCumulatedCosts;
            ExternalPersonalActualCumulatedCosts = activityTreeViewData.ExternalPersonalActualCumulatedCosts;
            CumulatedBudget = activityTreeViewData.CumulatedBudget;
            DistributedBudget = activityTreeViewData.DistributedBudget;
            FreeBudget = activityTreeViewData.FreeBudget;
            RemainingInternalPersonalPlannedCosts = activityTreeViewData.RemainingInternalPersonalPlannedCosts;
            RemainingExternalPersonalPlannedCosts = activityTreeViewData.RemainingExternalPersonalPlannedCosts;
            RemainingAdditionalPlannedCosts = activityTreeViewData.RemainingAdditionalPlannedCosts;
            RemainingInternalPersonalCosts = activityTreeViewData.RemainingInternalPersonalCosts;
            RemainingExternalPersonalCosts = activityTreeViewData.RemainingExternalPersonalCosts;
            RemainingAdditionalPlannedCumulatedCosts = activityTreeViewData.RemainingAdditionalPlannedCumulatedCosts;
            AdditionalPlannedRemainingCosts = activityTreeViewData.AdditionalPlannedRemainingCosts;

            // Passing this as the parent lets the collection sync tie new children to this node,
            // as AddChild does with SetParentViewModel.
            _activityPorts.CopyFromViewDataCollection(this, activityTreeViewData.ActivityPorts);
            _childActivities.CopyFromViewDataCollection(this, activityTreeViewData.ChildActivities);
            _additionalChildRows.CopyFromViewDataCollection(this, activityTreeViewData.AdditionalChildRows);
            // Stores the dictionary the view data returns without copying it here, so this node
            // and the view data refer to the same instance.
            AdditionalValues = activityTreeViewData.AdditionalValues;

            // Example: child Positions 3, 1, 2 end up as 1, 2, 3. Changing a child's Position
            // later does not re-sort; only the next CopyFromViewData does.
            _childActivities.Sort((x, y) => x.Position.CompareTo(y.Position));
            // Calls string.CompareTo on each port's Name, which compares by the current culture,
            // so this relies on every port having a non-null Name.
            _activityPorts.Sort((x, y) => x.Name.CompareTo(y.Name));
        }

        /// <summary>
        /// A lazy iterator: the ids are read when enumerated, not when called, and null ids are
        /// skipped. Example: with EntityId and CurrentStateId set but StereoTypeId null, it yields
        /// two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }

        private long _position;
        /// <summary>
        /// The sort key for child activities in CopyFromViewData; setting it directly changes no
        /// order.
        /// </summary>
        public long Position 
        {
            get { return _position; }
            internal set {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _stereoTypeHierarchy;
        /// <summary>
        /// Held as a single string and compared by value, so only different text raises
        /// notifications.
        /// </summary>
        public string StereoTypeHierarchy 
        {
            get { return _stereoTypeHierarchy; }
            internal set {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// A plain auto-property: it raises no change notification, is not copied from view data,
        /// and is not reachable through the indexer.
        /// </summary>
        public bool IsExpanded { get; set; }

        private ActivityKind _activityKind;
        /// <summary>
        /// Enum values are compared by their underlying value, so only a different member raises
        /// the two events.
        /// </summary>
        public ActivityKind ActivityKind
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
        private DateTime _timeStamp;
        /// <summary>
        /// DateTime equality compares ticks and ignores Kind, so a UTC and a local value with equal
        /// ticks count as unchanged and raise nothing.
        /// </summary>
        public DateTime TimeStamp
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
        private double _internalPersonalPlannedCosts;
        /// <summary>
        /// Doubles are compared with !=, so any difference counts, however small. NaN never equals
        /// itself, so assigning NaN again raises both events on every call. The same holds for
        /// every cost and budget setter below.
        /// </summary>
        public double InternalPersonalPlannedCosts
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
        private double _internalPersonalActualCosts;
        /// <summary>
        /// Copied by CopyFromViewData and also reachable as this["InternalPersonalActualCosts"],
        /// unless AdditionalValues holds that key.
        /// </summary>
        public double InternalPersonalActualCosts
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
        private double _internalPersonalPlannedCumulatedCosts;
        /// <summary>
        /// Stored as given; nothing here adds child values together, so the cumulated figure comes
        /// ready from the view data.
        /// </summary>
        public double InternalPersonalPlannedCumulatedCosts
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
        private double _externalPersonalPlannedCumulatedCosts;
        /// <summary>
        /// Like the other cumulated costs, it is taken from the view data and not summed over
        /// ChildActivities here.
        /// </summary>
        public double ExternalPersonalPlannedCumulatedCosts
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
        private double _externalPersonalActualCosts;
        public double ExternalPersonalActualCosts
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
        private double _externalPersonalPlannedCosts;
        public double ExternalPersonalPlannedCosts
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
        private double _additionalPlannedCosts;
        /// <summary>
        /// Each of these cost values changes only through CopyFromViewData or other internal
        /// callers, since the setters are internal.
        /// </summary>
        public double AdditionalPlannedCosts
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
        private double _additionalPlannedCumulatedCosts;
        public double AdditionalPlannedCumulatedCosts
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
        private double _additionalActualCosts;
        public double AdditionalActualCosts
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
        private double _additionalActualCumulatedCosts;
        public double AdditionalActualCumulatedCosts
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
        private double _internalPersonalActualCumulatedCosts;
        public double InternalPersonalActualCumulatedCosts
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
        private double _externalPersonalActualCumulatedCosts;
        public double ExternalPersonalActualCumulatedCosts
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
        private double _cumulatedBudget;
        /// <summary>
        /// The budget values are stored as given; this class keeps no relation among
        /// CumulatedBudget, DistributedBudget and FreeBudget and does not derive one from another.
        /// </summary>
        public double CumulatedBudget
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
        private double _distributedBudget;
        public double DistributedBudget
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
        private double _freeBudget;
        /// <summary>
        /// Stored as given; it is not computed here from CumulatedBudget and DistributedBudget.
        /// </summary>
        public double FreeBudget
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
        private double _remainingInternalPersonalPlannedCosts;
        /// <summary>
        /// The remaining-cost values are also copied straight from the view data rather than worked
        /// out from planned and actual costs in this class.
        /// </summary>
        public double RemainingInternalPersonalPlannedCosts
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
        private double _remainingExternalPersonalPlannedCosts;
        public double RemainingExternalPersonalPlannedCosts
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
        private double _remainingAdditionalPlannedCosts;
        public double RemainingAdditionalPlannedCosts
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
        private double _remainingInternalPersonalCosts;
        public double RemainingInternalPersonalCosts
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
        private double _remainingExternalPersonalCosts;
        public double RemainingExternalPersonalCosts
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
        private double _remainingAdditionalPlannedCumulatedCosts;
        /// <summary>
        /// Reachable through the indexer under its exact property name, like every other cost here.
        /// </summary>
        public double RemainingAdditionalPlannedCumulatedCosts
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
        private double _additionalPlannedRemainingCosts;
        /// <summary>
        /// The last value CopyFromViewData copies before syncing the collections, and the last name
        /// the indexer checks before returning null.
        /// </summary>
        public double AdditionalPlannedRemainingCosts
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
        #endregion
    }
}
