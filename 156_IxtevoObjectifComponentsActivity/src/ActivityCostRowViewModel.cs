/*
 * Holds one row of an activity cost tree grid: an activity's name, state, stereotype, dates and
 * many cost or budget series, each series a dictionary from a string key to a double.
 * CopyFromViewData fills the row and its nested child rows, messages and extra rows from an
 * ActivityCostRowViewData, sorts the child rows by Position and passes each message text to the
 * top-most view model when that is an ActivityWithCostViewModel. CopyToViewData writes back only a
 * few fields, and takes the time scale and interval from that top-most view model. The string
 * indexer serves grid columns: it looks in AdditionalValues first, then in a fixed list of named
 * properties, and its setter sends unknown keys into AdditionalValues. Most setters raise their
 * own change event and also "Item[]", so cells bound through the indexer refresh as well.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Microsoft.VisualBasic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// The ViewModel attribute names ActivityCostRowViewData, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to. If it named another view data type, those casts would
    /// throw InvalidCastException.
    /// </summary>
    [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic)]
    [ViewModel(typeof(ActivityCostRowViewData))]
    [IsRefreshContextData()]
    public class ActivityCostRowViewModel : ValidatingViewModel, IRowViewModel
    {

        /// <summary>
        /// Nested activity rows of the same type. CopyFromViewData refills this list and then sorts
        /// it by Position. SubElements and ChildActivities wrap this same list, so neither needs to
        /// be rebuilt when it changes.
        /// </summary>
        private readonly ViewModelCollection<ActivityCostRowViewModel> _childActivities = new ViewModelCollection<ActivityCostRowViewModel>();

        /// <summary>
        /// Extra rows of any ViewModel type. They are filled only by AddChild and CopyFromViewData,
        /// and GetTreeGridChildRows places them after the child activities.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Result messages for this row. CopyFromViewData forwards their text to an
        /// ActivityWithCostViewModel at the top of the tree, and CopyToViewData sends them back as
        /// ResultViewData.
        /// </summary>
        private readonly ViewModelCollection<ResultViewModel> _messages = new ViewModelCollection<ResultViewModel>();

        /// <summary>
        /// Set once, by InitSubElements, to the same read-only wrapper as ChildActivities.
        /// </summary>
        private ReadOnlyObservableCollection<ActivityCostRowViewModel> _subElements;
        /// <summary>
        /// Only stored and announced by its setter. Nothing in this class sorts by it.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria;
        private string _name;
        private DateTime _timeStamp;
        private string _stereoTypeName;
        /// <summary>
        /// Compared with EqualsIgnoreVersion in its setter, so a change of version alone does not
        /// count as a new stereotype.
        /// </summary>
        private EntityId _stereoTypeId;
        private byte[] _currentStateIcon;
        private EntityId _currentStateId;
        /// <summary>
        /// Sort key for _childActivities after each CopyFromViewData.
        /// </summary>
        private long _position;
        private ActivityKind _activityKind;
        private string _currentStateName;
        private DateTime _startDate;
        private DateTime _endDate;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Extra column values keyed by column name. In the indexer getter a key found here takes
        /// precedence over a named property of the same name.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        private ActivitySchedulingKind _schedulingKind;
        private TimeScaleUnit _timeScaleUnit;
        /// <summary>
        /// These interval fields are copied in from view data. CopyToViewData ignores them and
        /// sends the top-most parent's interval instead.
        /// </summary>
        private DateTime _intervalStartDate;
        private DateTime _intervalEndDate;
        /// <summary>
        /// Each scaled series maps a string key to a double. GetScaledValue reads one entry by
        /// property name and key, and returns 0 when either the key or the series is missing.
        /// </summary>
        private Dictionary<string, double> _scaledPlannedBudgetData;
        private Dictionary<string, double> _scaledInternalPersonalPlannedCostData;
        private Dictionary<string, double> _scaledInternalPersonalPlannedCumulatedCostData;
        private Dictionary<string, double> _scaledInternalPersonalPlannedRemainingCostData;
        private Dictionary<string, double> _scaledInternalPersonalActualCostData;
        private Dictionary<string, double> _scaledInternalPersonalActualCumulatedCostData;
        private Dictionary<string, double> _scaledRemainingInternalPersonalCostData;
        private Dictionary<string, double> _scaledDistributedBudgetData;
        private Dictionary<string, double> _scaledFreeBudgetData;
        private Dictionary<string, double> _scaledInternalPersonalRemainingCostData;
        private Dictionary<string, double> _scaledExternalPersonalPlannedCostData;
        private Dictionary<string, double> _scaledExternalPersonalPlannedCumulatedCostData;
        private Dictionary<string, double> _scaledExternalPersonalPlannedRemainingCostData;
        private Dictionary<string, double> _scaledExternalPersonalActualCostData;
        private Dictionary<string, double> _scaledExternalPersonalActualCumulatedCostData;
        private Dictionary<string, double> _scaledExternalPersonalRemainingCostData;
        private Dictionary<string, double> _scaledAdditionalPlannedCostData;
        private Dictionary<string, double> _scaledAdditionalPlannedCumulatedCostData;
        private Dictionary<string, double> _scaledAdditionalActualCostData;
        private Dictionary<string, double> _scaledAdditionalActualCumulatedCostData;
        private Dictionary<string, double> _scaledAdditionalPlannedRemainingCostData;
        private Dictionary<string, double> _scaledAdditionalCumulatedRemainingCostData;
        private Dictionary<string, double> _scaledAdditionalRemainingCostData;
        /// <summary>
        /// The three "Exact" budget series are copied, indexed and validated exactly like the other
        /// series.
        /// </summary>
        private Dictionary<string, double> _scaledExactPlannedBudgetData;
        private Dictionary<string, double> _scaledExactDistributedBudgetData;
        private Dictionary<string, double> _scaledExactFreeBudgetData;

        /// <summary>
        /// The read-only wrappers must exist before InitSubElements runs, because that method
        /// copies the ChildActivities reference. Calling it first would leave SubElements null.
        /// </summary>
        public ActivityCostRowViewModel() : base()
        {
            ChildActivities = new ReadOnlyObservableCollection<ActivityCostRowViewModel>(_childActivities);
            Messages = new ReadOnlyObservableCollection<ResultViewModel>(_messages);
            InitSubElements();
        }

        /// <summary>
        /// The base children come first, then child activities, messages and extra rows, in that
        /// order. This order matches the three collections AddChild can route to.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_childActivities.Cast<ViewModel>());
            children.AddRange(_messages.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child to a collection by the name of the property it belongs to. Any other name
        /// goes to the base class. A child of the wrong type for ChildActivities or Messages makes
        /// the cast throw before it is added.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ChildActivities))
            {
                _childActivities.Add((ActivityCostRowViewModel)childViewModel);
            }
            else if (propertyName == nameof(Messages))
            {
                _messages.Add((ResultViewModel)childViewModel);
            }
            else if (propertyName == nameof(AdditionalChildRows))
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the base-class one, so each child added here gets
            // this row as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Reads one cell of a scaled series through the indexer. For example,
        /// GetScaledValue("ScaledFreeBudgetData", "W12") returns the value stored under "W12" in
        /// ScaledFreeBudgetData. It returns 0 when the series is null, lacks that key, or the name
        /// does not resolve to a Dictionary&lt;string, double&gt;.
        /// </summary>
        public double GetScaledValue( string attributeKey, string valueKey)
        {
            // Empty or whitespace names return 0 before the indexer is touched. This also keeps a
            // null attributeKey out of the AdditionalValues lookup.
            if(String.IsNullOrWhiteSpace(attributeKey) || String.IsNullOrWhiteSpace(valueKey))
            {
                return 0;
            }

            // The pattern match also covers an AdditionalValues entry with the same name. Such an
            // entry is used only if it holds a Dictionary<string, double>; otherwise the result is
            // 0.
            if (this[attributeKey] is Dictionary<string, double> data && data.TryGetValue(valueKey, out var value))
            {
                return value;
            }

            return 0;
        }
        /// <summary>
        /// Fills the row from a freshly loaded ActivityCostRowViewData through the property
        /// setters, so each changed value raises its events. Many of those setters call Validate as
        /// well. Children are loaded next, then sorted, and finally messages are passed up the
        /// tree.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityCostRowViewData activityCostRowViewData = (ActivityCostRowViewData)viewData;
            Name = activityCostRowViewData.Name;
            TimeStamp = activityCostRowViewData.TimeStamp;
            StereoTypeName = activityCostRowViewData.StereoTypeName;
            StereoTypeId = activityCostRowViewData.StereoTypeId;
            CurrentStateIcon = activityCostRowViewData.CurrentStateIcon;
            CurrentStateId = activityCostRowViewData.CurrentStateId;
            Position = activityCostRowViewData.Position;
            StereoTypeHierarchy = activityCostRowViewData.StereoTypeHierarchy;
            ActivityKind = activityCostRowViewData.ActivityKind;
            CurrentStateName = activityCostRowViewData.CurrentStateName;
            StartDate = activityCostRowViewData.StartDate;
            EndDate = activityCostRowViewData.EndDate;
            SchedulingKind = activityCostRowViewData.SchedulingKind;
            TimeScaleUnit = activityCostRowViewData.TimeScaleUnit;
            IntervalStartDate = activityCostRowViewData.IntervalStartDate;
            IntervalEndDate = activityCostRowViewData.IntervalEndDate;
            ScaledPlannedBudgetData = activityCostRowViewData.ScaledPlannedBudgetData;
            ScaledDistributedBudgetData = activityCostRowViewData.ScaledDistributedBudgetData;
            ScaledFreeBudgetData = activityCostRowViewData.ScaledFreeBudgetData;
            ScaledInternalPersonalPlannedCostData = activityCostRowViewData.ScaledInternalPersonalPlannedCostData;
            ScaledInternalPersonalPlannedCumulatedCostData = activityCostRowViewData.ScaledInternalPersonalPlannedCumulatedCostData;
            ScaledInternalPersonalPlannedRemainingCostData = activityCostRowViewData.ScaledInternalPersonalPlannedRemainingCostData;
            ScaledInternalPersonalActualCostData = activityCostRowViewData.ScaledInternalPersonalActualCostData;
            ScaledInternalPersonalActualCumulatedCostData = activityCostRowViewData.ScaledInternalPersonalActualCumulatedCostData;
            ScaledInternalPersonalRemainingCostData = activityCostRowViewData.ScaledInternalPersonalRemainingCostData;
            ScaledExternalPersonalPlannedCostData = activityCostRowViewData.ScaledExternalPersonalPlannedCostData;
            ScaledExternalPersonalPlannedCumulatedCostData = activityCostRowViewData.ScaledExternalPersonalPlannedCumulatedCostData;
            ScaledExternalPersonalPlannedRemainingCostData = activityCostRowViewData.ScaledExternalPersonalPlannedRemainingCostData;
            ScaledExternalPersonalActualCostData = activityCostRowViewData.ScaledExternalPersonalActualCostData;
            ScaledExternalPersonalActualCumulatedCostData = activityCostRowViewData.ScaledExternalPersonalActualCumulatedCostData;
            ScaledExternalPersonalRemainingCostData = activityCostRowViewData.ScaledExternalPersonalRemainingCostData;
            ScaledAdditionalPlannedCostData = activityCostRowViewData.ScaledAdditionalPlannedCostData;
            ScaledAdditionalPlannedCumulatedCostData = activityCostRowViewData.ScaledAdditionalPlannedCumulatedCostData;
            ScaledAdditionalActualCostData = activityCostRowViewData.ScaledAdditionalActualCostData;
            ScaledAdditionalActualCumulatedCostData = activityCostRowViewData.ScaledAdditionalActualCumulatedCostData;
            ScaledAdditionalPlannedRemainingCostData = activityCostRowViewData.ScaledAdditionalPlannedRemainingCostData;
            ScaledAdditionalCumulatedRemainingCostData = activityCostRowViewData.ScaledAdditionalCumulatedRemainingCostData;
            ScaledAdditionalRemainingCostData = activityCostRowViewData.ScaledAdditionalRemainingCostData;
            ScaledExactPlannedBudgetData = activityCostRowViewData.ScaledExactPlannedBudgetData;
            ScaledExactDistributedBudgetData = activityCostRowViewData.ScaledExactDistributedBudgetData;
            ScaledExactFreeBudgetData = activityCostRowViewData.ScaledExactFreeBudgetData;
            // The three child collections are rebuilt from the view data lists, with this row
            // passed in for each.
            _childActivities.CopyFromViewDataCollection(this, activityCostRowViewData.ChildActivities);
            _messages.CopyFromViewDataCollection(this, activityCostRowViewData.Messages);
            _additionalChildRows.CopyFromViewDataCollection(this, activityCostRowViewData.AdditionalChildRows);
            // AdditionalValues is assigned after the collections. Its setter compares references,
            // so the same dictionary instance arriving again raises no event.
            AdditionalValues = activityCostRowViewData.AdditionalValues;
            // Sorts ascending by Position. Children arriving with positions 3, 1 and 2 end up in
            // the order 1, 2, 3. Equal positions compare as 0, and List-style sorting does not
            // promise to keep such rows in their incoming order.
            _childActivities.Sort((x, y) => x.Position.CompareTo(y.Position));
            if (Messages != null)
            {
                // Messages reach the parent only when the top of the tree is an
                // ActivityWithCostViewModel. Under any other root they stay only in this row's
                // Messages.
                if (TopMostViewModel is ActivityWithCostViewModel parent)
                {
                    foreach (var resultViewModel in Messages)
                    {
                        parent.AddMessage(resultViewModel.StringResult);
                    }
                }
            }
        }
        /// <summary>
        /// Yields, lazily, each id that is not null, in the order: own entity, stereotype, current
        /// state. A row with only an EntityId yields one id.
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

        /// <summary>
        /// Writes back only the scheduling kind, messages and additional values, plus the time
        /// scale and interval. The other cost series are left as they are in the target view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityCostRowViewData activityCostRowViewData = (ActivityCostRowViewData)viewData;
            activityCostRowViewData.SchedulingKind = SchedulingKind;
            activityCostRowViewData.Messages = _messages.GetViewDataCollection<ResultViewData>();
            activityCostRowViewData.AdditionalValues = AdditionalValues;
            // The time scale and interval come from the top-most ActivityWithCostViewModel, not
            // from this row's own fields. Under any other root these three values are not written.
            if (TopMostViewModel is ActivityWithCostViewModel parent)
            {
                activityCostRowViewData.TimeScaleUnit = parent.TimeScaleUnit;
                activityCostRowViewData.IntervalStartDate = parent.IntervalStartDate;
                activityCostRowViewData.IntervalEndDate = parent.IntervalEndDate;
            }
        }

        /// <summary>
        /// Same instance as ChildActivities, assigned once in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityCostRowViewModel> SubElements => _subElements;


        /// <summary>
        /// Returning true asks the base class to refresh the view when children are refreshed by
        /// hand.
        /// </summary>
        public override bool RefreshViewOnManualChildRefresh => true;

        /// <summary>
        /// Raises its change event only when the value actually differs. It raises no "Item[]"
        /// event, because the indexer has no key for it.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }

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
        /// Runs from the constructor after ChildActivities is assigned. A later call would simply
        /// copy the same reference again.
        /// </summary>
        private void  InitSubElements()
        {
                _subElements = ChildActivities;
        }

        /// <summary>
        /// Every setter in this pattern raises its own name and then "Item[]", so cells bound as
        /// this["Name"] refresh too. The internal setter keeps writes inside this assembly, mainly
        /// for CopyFromViewData.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            internal set
            {
                // Uses ordinary string equality, so setting an equal string raises no event.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same pattern as Name, and a DateTime value compares by ticks.
        /// </summary>
        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }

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
        /// Same pattern as Name.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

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
        /// Stores the new id before comparing. "StereoTypeId" fires when a null id becomes
        /// non-null, or when the old id differs from the new one ignoring version. "Item[]" fires
        /// on every set, even when the value is unchanged.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // A change from null to null raises no "StereoTypeId" event. A non-null old id is
                // compared through EqualsIgnoreVersion, so an id differing only in version raises
                // none either.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Arrays compare by reference, so a new array holding the same bytes still counts as a
        /// change and raises both events.
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }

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

        /// <summary>
        /// Same rules as StereoTypeId: the named event fires only on a real change, ignoring
        /// version, while "Item[]" fires on every assignment.
        /// </summary>
        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }

            internal set
            {
                var oldValue = _currentStateId;
                _currentStateId = value;
                if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged("CurrentStateId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Changing Position here does not re-sort the parent's ChildActivities. Sorting happens
        /// only in the parent's CopyFromViewData.
        /// </summary>
        public long Position
        {
            get
            {
                return _position;
            }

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
        /// Same pattern as Name, comparing enum values.
        /// </summary>
        public ActivityKind ActivityKind
        {
            get
            {
                return _activityKind;
            }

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
        /// Same pattern as Name.
        /// </summary>
        public string CurrentStateName
        {
            get
            {
                return _currentStateName;
            }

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

        /// <summary>
        /// Same pattern as Name.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }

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

        /// <summary>
        /// Same pattern as Name.
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }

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
        /// Same pattern as Name.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }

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
        /// Read-only view over _childActivities, created once in the constructor. Callers add or
        /// remove rows only through AddChild or CopyFromViewData.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityCostRowViewModel> ChildActivities { get; private set; }

        /// <summary>
        /// The setter is private. It compares dictionary references and runs Validate before
        /// raising events, so the errors are up to date when bindings re-read.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }

            private set
            {
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Resolves a column name to a value for grid bindings. For example, if AdditionalValues
        /// contains "Name" -&gt; "X", then this["Name"] returns "X", not the Name property. An
        /// unknown key returns null.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // A null index reaching ContainsKey on a non-null dictionary throws
                // ArgumentNullException. With a null dictionary, a null index falls through to the
                // switch and returns null.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                // ScaledRemainingInternalPersonalCostData and the collections have no case here,
                // so reading them through the indexer returns null unless AdditionalValues holds
                // that key.
                switch (index)
                {
                    case "Name": return Name;
                    case "TimeStamp": return TimeStamp;
                    case "StereoTypeName": return StereoTypeName;
                    case "StereoTypeId": return StereoTypeId;
                    case "CurrentStateIcon": return CurrentStateIcon;
                    case "CurrentStateId": return CurrentStateId;
                    case "Position": return Position;
                    case "StereoTypeHierarchy": return StereoTypeHierarchy;
                    case "ActivityKind": return ActivityKind;
                    case "CurrentStateName": return CurrentStateName;
                    case "StartDate": return StartDate;
                    case "EndDate": return EndDate;
                    case "SchedulingKind": return SchedulingKind;
                    case "TimeScaleUnit": return TimeScaleUnit;
                    case "IntervalStartDate": return IntervalStartDate;
                    case "IntervalEndDate": return IntervalEndDate;
                    case "ScaledPlannedBudgetData": return ScaledPlannedBudgetData;
                    case "ScaledDistributedBudgetData": return ScaledDistributedBudgetData;
                    case "ScaledFreeBudgetData": return ScaledFreeBudgetData;
                    case "ScaledInternalPersonalPlannedCostData": return ScaledInternalPersonalPlannedCostData;
                    case "ScaledInternalPersonalPlannedCumulatedCostData": return ScaledInternalPersonalPlannedCumulatedCostData;
                    case "ScaledInternalPersonalPlannedRemainingCostData": return ScaledInternalPersonalPlannedRemainingCostData;
                    case "ScaledInternalPersonalActualCostData": return ScaledInternalPersonalActualCostData;
                    case "ScaledInternalPersonalActualCumulatedCostData": return ScaledInternalPersonalActualCumulatedCostData;
                    case "ScaledInternalPersonalRemainingCostData": return ScaledInternalPersonalRemainingCostData;
                    case "ScaledExternalPersonalPlannedCostData": return ScaledExternalPersonalPlannedCostData;
                    case "ScaledExternalPersonalPlannedCumulatedCostData": return ScaledExternalPersonalPlannedCumulatedCostData;
                    case "ScaledExternalPersonalPlannedRemainingCostData": return ScaledExternalPersonalPlannedRemainingCostData;
                    case "ScaledExternalPersonalActualCostData": return ScaledExternalPersonalActualCostData;
                    case "ScaledExternalPersonalActualCumulatedCostData": return ScaledExternalPersonalActualCumulatedCostData;
                    case "ScaledExternalPersonalRemainingCostData": return ScaledExternalPersonalRemainingCostData;
                    case "ScaledAdditionalPlannedCostData": return ScaledAdditionalPlannedCostData;
                    case "ScaledAdditionalPlannedCumulatedCostData": return ScaledAdditionalPlannedCumulatedCostData;
                    case "ScaledAdditionalActualCostData": return ScaledAdditionalActualCostData;
                    case "ScaledAdditionalActualCumulatedCostData": return ScaledAdditionalActualCumulatedCostData;
                    case "ScaledAdditionalPlannedRemainingCostData": return ScaledAdditionalPlannedRemainingCostData;
                    case "ScaledAdditionalCumulatedRemainingCostData": return ScaledAdditionalCumulatedRemainingCostData;
                    case "ScaledAdditionalRemainingCostData": return ScaledAdditionalRemainingCostData;
                    case "ScaledExactPlannedBudgetData": return ScaledExactPlannedBudgetData;
                    case "ScaledExactDistributedBudgetData": return ScaledExactDistributedBudgetData;
                    case "ScaledExactFreeBudgetData": return ScaledExactFreeBudgetData;
                    default: return null;
                }
            }

            // Only the keys listed here reach a typed property. Each cast throws
            // InvalidCastException for a value of the wrong type. A null value for
            // IntervalStartDate, IntervalEndDate or SchedulingKind throws when it is unboxed,
            // while a null dictionary is accepted.
            set
            {
                switch (index)
                {
                    // The three cases above the dictionaries go through public setters that call
                    // Validate before raising their events.
                    case "SchedulingKind":
                        SchedulingKind = (ActivitySchedulingKind)value;
                        break;
                    case "IntervalStartDate":
                        IntervalStartDate = (DateTime)value;
                        break;
                    case "IntervalEndDate":
                        IntervalEndDate = (DateTime)value;
                        break;
                    // Keys for read-only-by-indexer properties are absent from these cases, such
                    // as Name or ScaledPlannedBudgetData. They fall to default and are stored in
                    // AdditionalValues, where they then shadow the property in the getter.
                    case "ScaledDistributedBudgetData":
                        ScaledDistributedBudgetData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledFreeBudgetData":
                        ScaledFreeBudgetData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledInternalPersonalPlannedCostData":
                        ScaledInternalPersonalPlannedCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledInternalPersonalPlannedCumulatedCostData":
                        ScaledInternalPersonalPlannedCumulatedCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledInternalPersonalPlannedRemainingCostData":
                        ScaledInternalPersonalPlannedRemainingCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledInternalPersonalActualCostData":
                        ScaledInternalPersonalActualCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledInternalPersonalActualCumulatedCostData":
                        ScaledInternalPersonalActualCumulatedCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledInternalPersonalRemainingCostData":
                        ScaledInternalPersonalRemainingCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledExternalPersonalPlannedCostData":
                        ScaledExternalPersonalPlannedCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledExternalPersonalPlannedCumulatedCostData":
                        ScaledExternalPersonalPlannedCumulatedCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledExternalPersonalPlannedRemainingCostData":
                        ScaledExternalPersonalPlannedRemainingCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledExternalPersonalActualCostData":
                        ScaledExternalPersonalActualCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledExternalPersonalActualCumulatedCostData":
                        ScaledExternalPersonalActualCumulatedCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledExternalPersonalRemainingCostData":
                        ScaledExternalPersonalRemainingCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledAdditionalPlannedCostData":
                        ScaledAdditionalPlannedCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledAdditionalPlannedCumulatedCostData":
                        ScaledAdditionalPlannedCumulatedCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledAdditionalActualCostData":
                        ScaledAdditionalActualCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledAdditionalActualCumulatedCostData":
                        ScaledAdditionalActualCumulatedCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledAdditionalPlannedRemainingCostData":
                        ScaledAdditionalPlannedRemainingCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledAdditionalCumulatedRemainingCostData":
                        ScaledAdditionalCumulatedRemainingCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledAdditionalRemainingCostData":
                        ScaledAdditionalRemainingCostData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledExactPlannedBudgetData":
                        ScaledExactPlannedBudgetData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledExactDistributedBudgetData":
                        ScaledExactDistributedBudgetData = (Dictionary<string, double>)value;
                        break;
                    case "ScaledExactFreeBudgetData":
                        ScaledExactFreeBudgetData = (Dictionary<string, double>)value;
                        break;
                    // Unlisted keys, including names of properties the indexer can only read, end
                    // up in the additional values dictionary.
                    default:
                        // Creates the dictionary on first use. This writes the field directly, so
                        // the AdditionalValues setter, its Validate call and its
                        // "AdditionalValues" event are all skipped.
                        if (_additionalValues == null)
                        {
                            _additionalValues = new Dictionary<string, object>();
                        }
                        // Overwrites any earlier value for the same key. Only "Item[]" is raised,
                        // which is enough for indexer-bound cells.
                        _additionalValues[index] = value;
                        FirePropertyChanged("Item[]");
                        break;
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no change event, so the tree view state it holds is not
        /// announced to bindings.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Builds a new wrapper on every read. Two reads give different objects over the same list,
        /// so compare their contents, not the wrappers.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);

        /// <summary>
        /// Rows a tree grid shows under this row: child activities first, then extra rows. Messages
        /// are left out here, unlike in GetChildren.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var rows = new List<ViewModel>();
            rows.AddRange(_childActivities.Cast<ViewModel>());
            rows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return rows;
        }

        /// <summary>
        /// Public setter that the indexer also uses. It runs Validate before raising its two
        /// events.
        /// </summary>
        public ActivitySchedulingKind SchedulingKind
        {
            get
            {
                return _schedulingKind;
            }

            set
            {
                if (_schedulingKind != value)
                {
                    _schedulingKind = value;
                    Validate();
                    FirePropertyChanged("SchedulingKind");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Internal setter, set from view data. CopyToViewData sends the parent's time scale rather
        /// than this value.
        /// </summary>
        public TimeScaleUnit TimeScaleUnit
        {
            get
            {
                return _timeScaleUnit;
            }

            internal set
            {
                if (_timeScaleUnit != value)
                {
                    _timeScaleUnit = value;
                    FirePropertyChanged("TimeScaleUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Public setter, also reachable through the indexer key "IntervalStartDate". It validates,
        /// then raises its own event and "Item[]".
        /// </summary>
        public DateTime IntervalStartDate
        {
            get
            {
                return _intervalStartDate;
            }

            set
            {
                if (_intervalStartDate != value)
                {
                    _intervalStartDate = value;
                    Validate();
                    FirePropertyChanged("IntervalStartDate");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same as IntervalStartDate, for the end of the interval.
        /// </summary>
        public DateTime IntervalEndDate
        {
            get
            {
                return _intervalEndDate;
            }

            set
            {
                if (_intervalEndDate != value)
                {
                    _intervalEndDate = value;
                    Validate();
                    FirePropertyChanged("IntervalEndDate");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Internal setter without Validate. The indexer can read this series but has no case to
        /// write it.
        /// </summary>
        public Dictionary<string, double> ScaledPlannedBudgetData
        {
            get
            {
                return _scaledPlannedBudgetData;
            }

            internal set
            {
                if (_scaledPlannedBudgetData != value)
                {
                    _scaledPlannedBudgetData = value;
                    FirePropertyChanged("ScaledPlannedBudgetData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The public scaled-series setters share one pattern: a reference comparison, then
        /// Validate, then the named event and "Item[]". Changing one entry inside the same
        /// dictionary raises nothing, so assign a new dictionary to refresh cells.
        /// </summary>
        public Dictionary<string, double> ScaledInternalPersonalPlannedCostData
        {
            get
            {
                return _scaledInternalPersonalPlannedCostData;
            }

            set
            {
                if (_scaledInternalPersonalPlannedCostData != value)
                {
                    _scaledInternalPersonalPlannedCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledInternalPersonalPlannedCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same pattern as ScaledInternalPersonalPlannedCostData.
        /// </summary>
        public Dictionary<string, double> ScaledInternalPersonalPlannedCumulatedCostData
        {
            get
            {
                return _scaledInternalPersonalPlannedCumulatedCostData;
            }

            set
            {
                if (_scaledInternalPersonalPlannedCumulatedCostData != value)
                {
                    _scaledInternalPersonalPlannedCumulatedCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledInternalPersonalPlannedCumulatedCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same pattern as ScaledInternalPersonalPlannedCostData.
        /// </summary>
        public Dictionary<string, double> ScaledInternalPersonalPlannedRemainingCostData
        {
            get
            {
                return _scaledInternalPersonalPlannedRemainingCostData;
            }

            set
            {
                if (_scaledInternalPersonalPlannedRemainingCostData != value)
                {
                    _scaledInternalPersonalPlannedRemainingCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledInternalPersonalPlannedRemainingCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same pattern as ScaledInternalPersonalPlannedCostData.
        /// </summary>
        public Dictionary<string, double> ScaledInternalPersonalActualCostData
        {
            get
            {
                return _scaledInternalPersonalActualCostData;
            }

            set
            {
                if (_scaledInternalPersonalActualCostData != value)
                {
                    _scaledInternalPersonalActualCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledInternalPersonalActualCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same pattern as ScaledInternalPersonalPlannedCostData.
        /// </summary>
        public Dictionary<string, double> ScaledInternalPersonalActualCumulatedCostData
        {
            get
            {
                return _scaledInternalPersonalActualCumulatedCostData;
            }

            set
            {
                if (_scaledInternalPersonalActualCumulatedCostData != value)
                {
                    _scaledInternalPersonalActualCumulatedCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledInternalPersonalActualCumulatedCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Unlike the other series, its setter raises only its own name, and neither the indexer
        /// nor CopyFromViewData uses it. It is reachable only through this property.
        /// </summary>
        public Dictionary<string, double> ScaledRemainingInternalPersonalCostData
        {
            get
            {
                return _scaledRemainingInternalPersonalCostData;
            }

            set
            {
                if (_scaledRemainingInternalPersonalCostData != value)
                {
                    _scaledRemainingInternalPersonalCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledRemainingInternalPersonalCostData");
                }
            }
        }

        /// <summary>
        /// Same pattern as ScaledInternalPersonalPlannedCostData, and also writable through the
        /// indexer.
        /// </summary>
        public Dictionary<string, double> ScaledDistributedBudgetData
        {
            get
            {
                return _scaledDistributedBudgetData;
            }

            set
            {
                if (_scaledDistributedBudgetData != value)
                {
                    _scaledDistributedBudgetData = value;
                    Validate();
                    FirePropertyChanged("ScaledDistributedBudgetData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same pattern, and also writable through the indexer.
        /// </summary>
        public Dictionary<string, double> ScaledFreeBudgetData
        {
            get
            {
                return _scaledFreeBudgetData;
            }

            set
            {
                if (_scaledFreeBudgetData != value)
                {
                    _scaledFreeBudgetData = value;
                    Validate();
                    FirePropertyChanged("ScaledFreeBudgetData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same pattern as ScaledInternalPersonalPlannedCostData.
        /// </summary>
        public Dictionary<string, double> ScaledInternalPersonalRemainingCostData
        {
            get
            {
                return _scaledInternalPersonalRemainingCostData;
            }

            set
            {
                if (_scaledInternalPersonalRemainingCostData != value)
                {
                    _scaledInternalPersonalRemainingCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledInternalPersonalRemainingCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The external personal series follow the same pattern as the internal ones.
        /// </summary>
        public Dictionary<string, double> ScaledExternalPersonalPlannedCostData
        {
            get
            {
                return _scaledExternalPersonalPlannedCostData;
            }

            set
            {
                if (_scaledExternalPersonalPlannedCostData != value)
                {
                    _scaledExternalPersonalPlannedCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledExternalPersonalPlannedCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Dictionary<string, double> ScaledExternalPersonalPlannedCumulatedCostData
        {
            get
            {
                return _scaledExternalPersonalPlannedCumulatedCostData;
            }

            set
            {
                if (_scaledExternalPersonalPlannedCumulatedCostData != value)
                {
                    _scaledExternalPersonalPlannedCumulatedCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledExternalPersonalPlannedCumulatedCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Dictionary<string, double> ScaledExternalPersonalPlannedRemainingCostData
        {
            get
            {
                return _scaledExternalPersonalPlannedRemainingCostData;
            }

            set
            {
                if (_scaledExternalPersonalPlannedRemainingCostData != value)
                {
                    _scaledExternalPersonalPlannedRemainingCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledExternalPersonalPlannedRemainingCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Dictionary<string, double> ScaledExternalPersonalActualCostData
        {
            get
            {
                return _scaledExternalPersonalActualCostData;
            }

            set
            {
                if (_scaledExternalPersonalActualCostData != value)
                {
                    _scaledExternalPersonalActualCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledExternalPersonalActualCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Dictionary<string, double> ScaledExternalPersonalActualCumulatedCostData
        {
            get
            {
                return _scaledExternalPersonalActualCumulatedCostData;
            }

            set
            {
                if (_scaledExternalPersonalActualCumulatedCostData != value)
                {
                    _scaledExternalPersonalActualCumulatedCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledExternalPersonalActualCumulatedCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Dictionary<string, double> ScaledExternalPersonalRemainingCostData
        {
            get
            {
                return _scaledExternalPersonalRemainingCostData;
            }

            set
            {
                if (_scaledExternalPersonalRemainingCostData != value)
                {
                    _scaledExternalPersonalRemainingCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledExternalPersonalRemainingCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// The additional cost series follow the same pattern as the internal ones.
        /// </summary>
        public Dictionary<string, double> ScaledAdditionalPlannedCostData
        {
            get
            {
                return _scaledAdditionalPlannedCostData;
            }

            set
            {
                if (_scaledAdditionalPlannedCostData != value)
                {
                    _scaledAdditionalPlannedCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledAdditionalPlannedCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Dictionary<string, double> ScaledAdditionalPlannedCumulatedCostData
        {
            get
            {
                return _scaledAdditionalPlannedCumulatedCostData;
            }

            set
            {
                if (_scaledAdditionalPlannedCumulatedCostData != value)
                {
                    _scaledAdditionalPlannedCumulatedCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledAdditionalPlannedCumulatedCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Dictionary<string, double> ScaledAdditionalActualCostData
        {
            get
            {
                return _scaledAdditionalActualCostData;
            }

            set
            {
                if (_scaledAdditionalActualCostData != value)
                {
                    _scaledAdditionalActualCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledAdditionalActualCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Dictionary<string, double> ScaledAdditionalActualCumulatedCostData
        {
            get
            {
                return _scaledAdditionalActualCumulatedCostData;
            }

            set
            {
                if (_scaledAdditionalActualCumulatedCostData != value)
                {
                    _scaledAdditionalActualCumulatedCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledAdditionalActualCumulatedCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Dictionary<string, double> ScaledAdditionalPlannedRemainingCostData
        {
            get
            {
                return _scaledAdditionalPlannedRemainingCostData;
            }

            set
            {
                if (_scaledAdditionalPlannedRemainingCostData != value)
                {
                    _scaledAdditionalPlannedRemainingCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledAdditionalPlannedRemainingCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same pattern as the other additional series.
        /// </summary>
        public Dictionary<string, double> ScaledAdditionalCumulatedRemainingCostData
        {
            get
            {
                return _scaledAdditionalCumulatedRemainingCostData;
            }

            set
            {
                if (_scaledAdditionalCumulatedRemainingCostData != value)
                {
                    _scaledAdditionalCumulatedRemainingCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledAdditionalCumulatedRemainingCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Dictionary<string, double> ScaledAdditionalRemainingCostData
        {
            get
            {
                return _scaledAdditionalRemainingCostData;
            }

            set
            {
                if (_scaledAdditionalRemainingCostData != value)
                {
                    _scaledAdditionalRemainingCostData = value;
                    Validate();
                    FirePropertyChanged("ScaledAdditionalRemainingCostData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Unlike ScaledPlannedBudgetData, this exact variant has a public setter with Validate and
        /// an indexer setter case.
        /// </summary>
        public Dictionary<string, double> ScaledExactPlannedBudgetData
        {
            get
            {
                return _scaledExactPlannedBudgetData;
            }

            set
            {
                if (_scaledExactPlannedBudgetData != value)
                {
                    _scaledExactPlannedBudgetData = value;
                    Validate();
                    FirePropertyChanged("ScaledExactPlannedBudgetData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same pattern as ScaledExactPlannedBudgetData.
        /// </summary>
        public Dictionary<string, double> ScaledExactDistributedBudgetData
        {
            get
            {
                return _scaledExactDistributedBudgetData;
            }

            set
            {
                if (_scaledExactDistributedBudgetData != value)
                {
                    _scaledExactDistributedBudgetData = value;
                    Validate();
                    FirePropertyChanged("ScaledExactDistributedBudgetData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same pattern as ScaledExactPlannedBudgetData.
        /// </summary>
        public Dictionary<string, double> ScaledExactFreeBudgetData
        {
            get
            {
                return _scaledExactFreeBudgetData;
            }

            set
            {
                if (_scaledExactFreeBudgetData != value)
                {
                    _scaledExactFreeBudgetData = value;
                    Validate();
                    FirePropertyChanged("ScaledExactFreeBudgetData");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Read-only view over _messages, assigned once in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ResultViewModel> Messages { get; private set; }

        /// <summary>
        /// Creates and appends a message row. With localInitialization the item is set up in place
        /// from this row's EntityId and this row. Otherwise ViewModelService.InitViewModel builds
        /// it for this row, with 0 and null as its other arguments.
        /// </summary>
        public ResultViewModel CreateItemInMessages(bool localInitialization)
        {
            ResultViewModel item;
            if (localInitialization)
            {
                item = new ResultViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ResultViewModel>(this, 0, null);
            }
            // Uses the two-argument Add, which receives this row along with the item, unlike the
            // one-argument Add in AddChild.
            _messages.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes by reference from the backing list. It does not call Validate and does not touch
        /// the top-most view model's messages.
        /// </summary>
        public void RemoveItemFromMessages(ResultViewModel item)
        {
            _messages.Remove(item);
        }

        /// <summary>
        /// Runs every per-property validator in turn. Setters call it on each real change, so its
        /// cost grows with the number of validators listed here.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateTimeStamp();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateCurrentStateIcon();
            ValidateCurrentStateId();
            ValidatePosition();
            ValidateActivityKind();
            ValidateCurrentStateName();
            ValidateStartDate();
            ValidateEndDate();
            ValidateStereoTypeHierarchy();
            ValidateChildActivities();
            ValidateAdditionalValues();
            ValidateSchedulingKind();
            ValidateTimeScaleUnit();
            ValidateIntervalStartDate();
            ValidateIntervalEndDate();
            ValidateScaledPlannedBudgetData();
            ValidateScaledDistributedBudgetData();
            ValidateScaledFreeBudgetData();
            ValidateScaledInternalPersonalPlannedCostData();
            ValidateScaledInternalPersonalPlannedCumulatedCostData();
            ValidateScaledInternalPersonalPlannedRemainingCostData();
            ValidateScaledInternalPersonalActualCostData();
            ValidateScaledInternalPersonalActualCumulatedCostData();
            ValidateSubElementsSortCriteria();
            ValidateScaledRemainingInternalPersonalCostData();
            ValidateScaledInternalPersonalRemainingCostData();
            ValidateScaledExternalPersonalPlannedCostData();
            ValidateScaledExternalPersonalPlannedCumulatedCostData();
            ValidateScaledExternalPersonalPlannedRemainingCostData();
            ValidateScaledExternalPersonalActualCostData();
            ValidateScaledExternalPersonalActualCumulatedCostData();
            ValidateScaledExternalPersonalRemainingCostData();
            ValidateScaledAdditionalPlannedCostData();
            ValidateScaledAdditionalPlannedCumulatedCostData();
            ValidateScaledAdditionalActualCostData();
            ValidateScaledAdditionalActualCumulatedCostData();
            ValidateScaledAdditionalPlannedRemainingCostData();
            ValidateScaledAdditionalCumulatedRemainingCostData();
            ValidateScaledAdditionalRemainingCostData();
            ValidateIsExpanded();
            ValidateScaledExactPlannedBudgetData();
            ValidateScaledExactDistributedBudgetData();
            ValidateScaledExactFreeBudgetData();
            ValidateMessages();
        }

        /// <summary>
        /// Each validator here passes a null error for its own property name to SetValidationError.
        /// To add a rule, set error to a message before that call.
        /// </summary>
        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Same pattern as ValidateName.
        /// </summary>
        private void ValidateTimeStamp()
        {
            string error = null;
            SetValidationError("TimeStamp", error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        /// <summary>
        /// Same pattern as ValidateName.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateCurrentStateIcon()
        {
            string error = null;
            SetValidationError("CurrentStateIcon", error);
        }

        private void ValidateCurrentStateId()
        {
            string error = null;
            SetValidationError("CurrentStateId", error);
        }

        /// <summary>
        /// Same pattern as ValidateName.
        /// </summary>
        private void ValidatePosition()
        {
            string error = null;
            SetValidationError("Position", error);
        }

        private void ValidateActivityKind()
        {
            string error = null;
            SetValidationError("ActivityKind", error);
        }

        private void ValidateCurrentStateName()
        {
            string error = null;
            SetValidationError("CurrentStateName", error);
        }

        private void ValidateStartDate()
        {
            string error = null;
            SetValidationError("StartDate", error);
        }

        private void ValidateEndDate()
        {
            string error = null;
            SetValidationError("EndDate", error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }

        /// <summary>
        /// Same pattern as ValidateName, keyed by the collection property name.
        /// </summary>
        private void ValidateChildActivities()
        {
            string error = null;
            SetValidationError("ChildActivities", error);
        }

        /// <summary>
        /// Same pattern as ValidateName.
        /// </summary>
        private void ValidateAdditionalValues()
        {
            string error = null;
            SetValidationError("AdditionalValues", error);
        }

        private void ValidateSchedulingKind()
        {
            string error = null;
            SetValidationError("SchedulingKind", error);
        }

        private void ValidateTimeScaleUnit()
        {
            string error = null;
            SetValidationError("TimeScaleUnit", error);
        }

        /// <summary>
        /// Same pattern as ValidateName.
        /// </summary>
        private void ValidateIntervalStartDate()
        {
            string error = null;
            SetValidationError("IntervalStartDate", error);
        }

        private void ValidateIntervalEndDate()
        {
            string error = null;
            SetValidationError("IntervalEndDate", error);
        }

        /// <summary>
        /// Same pattern as ValidateName.
        /// </summary>
        private void ValidateScaledPlannedBudgetData()
        {
            string error = null;
            SetValidationError("ScaledPlannedBudgetData", error);
        }

        private void ValidateScaledDistributedBudgetData()
        {
            string error = null;
            SetValidationError("ScaledDistributedBudgetData", error);
        }

        private void ValidateScaledFreeBudgetData()
        {
            string error = null;
            SetValidationError("ScaledFreeBudgetData", error);
        }

        private void ValidateScaledInternalPersonalPlannedCostData()
        {
            string error = null;
            SetValidationError("ScaledInternalPersonalPlannedCostData", error);
        }

        private void ValidateScaledInternalPersonalPlannedCumulatedCostData()
        {
            string error = null;
            SetValidationError("ScaledInternalPersonalPlannedCumulatedCostData", error);
        }

        private void ValidateScaledInternalPersonalPlannedRemainingCostData()
        {
            string error = null;
            SetValidationError("ScaledInternalPersonalPlannedRemainingCostData", error);
        }

        private void ValidateScaledInternalPersonalActualCostData()
        {
            string error = null;
            SetValidationError("ScaledInternalPersonalActualCostData", error);
        }

        private void ValidateScaledInternalPersonalActualCumulatedCostData()
        {
            string error = null;
            SetValidationError("ScaledInternalPersonalActualCumulatedCostData", error);
        }

        /// <summary>
        /// Keyed by SubElementsSortCriteria, although that setter does not call Validate.
        /// </summary>
        private void ValidateSubElementsSortCriteria()
        {
            string error = null;
            SetValidationError("SubElementsSortCriteria", error);
        }

        /// <summary>
        /// Same pattern as ValidateName.
        /// </summary>
        private void ValidateScaledRemainingInternalPersonalCostData()
        {
            string error = null;
            SetValidationError("ScaledRemainingInternalPersonalCostData", error);
        }

        private void ValidateScaledInternalPersonalRemainingCostData()
        {
            string error = null;
            SetValidationError("ScaledInternalPersonalRemainingCostData", error);
        }

        private void ValidateScaledExternalPersonalPlannedCostData()
        {
            string error = null;
            SetValidationError("ScaledExternalPersonalPlannedCostData", error);
        }

        private void ValidateScaledExternalPersonalPlannedCumulatedCostData()
        {
            string error = null;
            SetValidationError("ScaledExternalPersonalPlannedCumulatedCostData", error);
        }

        private void ValidateScaledExternalPersonalPlannedRemainingCostData()
        {
            string error = null;
            SetValidationError("ScaledExternalPersonalPlannedRemainingCostData", error);
        }

        private void ValidateScaledExternalPersonalActualCostData()
        {
            string error = null;
            SetValidationError("ScaledExternalPersonalActualCostData", error);
        }

        private void ValidateScaledExternalPersonalActualCumulatedCostData()
        {
            string error = null;
            SetValidationError("ScaledExternalPersonalActualCumulatedCostData", error);
        }

        private void ValidateScaledExternalPersonalRemainingCostData()
        {
            string error = null;
            SetValidationError("ScaledExternalPersonalRemainingCostData", error);
        }

        private void ValidateScaledAdditionalPlannedCostData()
        {
            string error = null;
            SetValidationError("ScaledAdditionalPlannedCostData", error);
        }

        private void ValidateScaledAdditionalPlannedCumulatedCostData()
        {
            string error = null;
            SetValidationError("ScaledAdditionalPlannedCumulatedCostData", error);
        }

        private void ValidateScaledAdditionalActualCostData()
        {
            string error = null;
            SetValidationError("ScaledAdditionalActualCostData", error);
        }

        private void ValidateScaledAdditionalActualCumulatedCostData()
        {
            string error = null;
            SetValidationError("ScaledAdditionalActualCumulatedCostData", error);
        }

        private void ValidateScaledAdditionalPlannedRemainingCostData()
        {
            string error = null;
            SetValidationError("ScaledAdditionalPlannedRemainingCostData", error);
        }

        private void ValidateScaledAdditionalCumulatedRemainingCostData()
        {
            string error = null;
            SetValidationError("ScaledAdditionalCumulatedRemainingCostData", error);
        }

        private void ValidateScaledAdditionalRemainingCostData()
        {
            string error = null;
            SetValidationError("ScaledAdditionalRemainingCostData", error);
        }

        /// <summary>
        /// Keyed by IsExpanded, which has no setter logic of its own.
        /// </summary>
        private void ValidateIsExpanded()
        {
            string error = null;
            SetValidationError("IsExpanded", error);
        }

        /// <summary>
        /// Same pattern as ValidateName.
        /// </summary>
        private void ValidateScaledExactPlannedBudgetData()
        {
            string error = null;
            SetValidationError("ScaledExactPlannedBudgetData", error);
        }

        private void ValidateScaledExactDistributedBudgetData()
        {
            string error = null;
            SetValidationError("ScaledExactDistributedBudgetData", error);
        }

        private void ValidateScaledExactFreeBudgetData()
        {
            string error = null;
            SetValidationError("ScaledExactFreeBudgetData", error);
        }

        /// <summary>
        /// Keyed by Messages. Adding or removing messages through CreateItemInMessages or
        /// RemoveItemFromMessages does not trigger Validate.
        /// </summary>
        private void ValidateMessages()
        {
            string error = null;
            SetValidationError("Messages", error);
        }
    }
}
