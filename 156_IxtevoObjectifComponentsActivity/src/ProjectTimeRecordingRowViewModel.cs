/*
 * Holds one project row of a time recording grid and mirrors its view data: CopyFromViewData pulls
 * scalar fields and both child collections in, then has TimeRecordingUtil relink the per-day
 * working time view models, while CopyToViewData writes a chosen set of fields back. Root
 * activities and additional child rows live in private collections, are exposed read-only, and are
 * combined in child order for GetChildren and GetTreeGridChildRows. A string indexer routes known
 * property names to the typed properties and stores any other key in AdditionalValues.
 * FillActivityWorkingTimesPerDayViewModels builds one placeholder view model per calendar day,
 * keyed by day offset from the interval start.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Binds this view model to ProjectTimeRecordingRowViewData, the type that CopyFromViewData and
    /// CopyToViewData cast to.
    /// </summary>
    [ViewModel(typeof(ProjectTimeRecordingRowViewData))]
    public class ProjectTimeRecordingRowViewModel : ValidatingViewModel
    {
        string _name;
        EntityId _currentProjectUserId;
        Dictionary<string, object> _additionalValues;
        ObservableCompositeList _subElements;
        TimeRecordingUtil.RowSummary _rowSummary;
        string _stereoTypeName;
        EntityId _stereoTypeId;
        string _stereoTypeHierarchy;
        ProjectKind _projectKind;
        /// <summary>
        /// Backing list for RootActivities; it is readonly so the read-only wrapper and the
        /// SubElements composite list keep pointing at the same instance.
        /// </summary>
        readonly ViewModelCollection<ActivityTimeRecordingViewModel> _rootActivities = new ViewModelCollection<ActivityTimeRecordingViewModel>();
        /// <summary>
        /// Filled only through AddChild and CopyFromViewData; the public side sees it through a
        /// read-only wrapper.
        /// </summary>
        readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Key is the number of whole days between the interval start date and the entry's date, so
        /// the first day of the interval is key 0.
        /// </summary>
        Dictionary<int, ActivityWorkingTimePerDayViewModel> _activityWorkingTimePerDayByDate = new Dictionary<int, ActivityWorkingTimePerDayViewModel>();
        
        /// <summary>
        /// Order matters: RootActivities must be assigned before InitSubElements, which adds
        /// this.RootActivities to the composite list. The row summary starts hidden with zero
        /// values.
        /// </summary>
        public ProjectTimeRecordingRowViewModel()
        {
            this.RootActivities = new ReadOnlyObservableCollection<ActivityTimeRecordingViewModel>(_rootActivities);
            InitSubElements();
            _rowSummary = new TimeRecordingUtil.RowSummary(Visibility.Hidden, 0, 0);
       
            ObserveChildren(_rootActivities);
        }

        /// <summary>
        /// Setter does nothing when the value is unchanged; otherwise it validates first and then
        /// raises both the property and "Item[]" so bindings through the indexer refresh too.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    // perform simple set operation
                    _name = value;
                    
                    // perform validation - can change validation errors and line
                    Validate();

                    // perform change notification
                    FirePropertyChanged("Name");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public EntityId CurrentProjectUserId
        {
            get
            {
                return _currentProjectUserId;
            }
            // Unlike Name, this setter always stores the value, validates and raises "Item[]". It
            // raises "CurrentProjectUserId" only when the id goes from null to non-null or differs
            // ignoring version, so the same id with a new version raises no property notification.
            set
            {
                EntityId oldValue = _currentProjectUserId;
                // perform simple set operation
                _currentProjectUserId = value;
                
                // perform validation - can change validation errors and line
                Validate();

                // perform change notification
                if ((oldValue == null && _currentProjectUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentProjectUserId)))
                {
                    FirePropertyChanged("CurrentProjectUserId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        public ReadOnlyObservableCollection<ActivityTimeRecordingViewModel> RootActivities { get; private set; }

        /// <summary>
        /// When localInitialization is true the item is built and initialised here with this row's
        /// EntityId and this row as parent; otherwise ViewModelService creates it. Either way it is
        /// added through the overload that passes this row.
        /// </summary>
        public ActivityTimeRecordingViewModel CreateItemInRootActivities(bool localInitialization)
        {
            ActivityTimeRecordingViewModel newItem;
            if (localInitialization)
            {
                newItem = new ActivityTimeRecordingViewModel();

                newItem.InitNew(this.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ActivityTimeRecordingViewModel>(this, 0, null);
            }
            _rootActivities.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromRootActivities(ActivityTimeRecordingViewModel item)
        {
            _rootActivities.Remove(item);
        }

        /// <summary>
        /// Additional view model values
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            // Compares references, so changing the contents of the same dictionary instance raises
            // nothing; callers must assign a different instance to get a notification.
            private set
            {
                if (!ReferenceEquals(_additionalValues, value))
                {
                    Dictionary<string, object> oldValue = _additionalValues;
                    // perform simple set operation
                    _additionalValues = value;
                    
                    // perform validation - can change validation errors and line
                    Validate();

                    // perform change notification
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Generic value getter/setter by property name
        /// </summary>
        public object this[string index]
        {
            // AdditionalValues is checked first, so a key such as "Name" stored there shadows the
            // typed property. Names that are neither stored nor known return null.
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else
                {
                    if (index == "Name")
                    {
                        return this.Name;
                    }
                    else if (index == "CurrentProjectUserId")
                    {
                        return this.CurrentProjectUserId;
                    }
                    else if (index == "StereoTypeName")
                    {
                        return this.StereoTypeName;
                    }
                    else if (index == "StereoTypeId")
                    {
                        return this.StereoTypeId;
                    }
                    else if (index == "StereoTypeHierarchy")
                    {
                        return this.StereoTypeHierarchy;
                    }
                    else if (index == "ProjectKind")
                    {
                        return this.ProjectKind;
                    }
                    return null;
                }
            }
            // Known names are cast to the property type, so a wrong type throws
            // InvalidCastException and null for "ProjectKind" throws on unboxing. Other keys write
            // straight into the backing dictionary, created on first use, skipping Validate and
            // the "AdditionalValues" notification; only "Item[]" is raised.
            set
            {
                if (index == "Name")
                {
                    this.Name = (string) value;
                }
                else if (index == "CurrentProjectUserId")
                {
                    this.CurrentProjectUserId = (EntityId) value;
                }
                else if (index == "StereoTypeName")
                {
                    this.StereoTypeName = (string) value;
                }
                else if (index == "StereoTypeId")
                {
                    this.StereoTypeId = (EntityId) value;
                }
                else if (index == "StereoTypeHierarchy")
                {
                    this.StereoTypeHierarchy = (string) value;
                }
                else if (index == "ProjectKind")
                {
                    this.ProjectKind = (ProjectKind) value;
                }
                else
                {
                    if (_additionalValues == null)
                    {
                        _additionalValues = new Dictionary<string, object>();
                    }
                    // perform simple set operation
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                // Each get builds a new wrapper over the same list, so changes to the list show
                // through, but two reads return different instances.
                return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }

        /// <summary>
        /// Get all child rows relevant to display in a gantt chart tree list
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            // Builds a new list on every call, root activities first and additional rows after;
            // later changes to the collections are not reflected in a list already returned.
            List<ViewModel> items = new List<ViewModel>();
            items.AddRange(from item in _rootActivities select (ViewModel)item);
            items.AddRange(from item in _additionalChildRows select item);
            return items;
        }


        /// <summary>
        /// Runs every per-property check in turn; the property setters call this, so it runs once
        /// per changed property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateCurrentProjectUserId();
            ValidateRootActivities();
            ValidateAdditionalValues();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateProjectKind();
            ValidateIsExpanded();
        }

        /// <summary>
        /// Sets a null error for Name, which leaves the property without a validation error; the
        /// other Validate methods below follow the same pattern for their own property.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        private void ValidateCurrentProjectUserId()
        {
            string errorMessage = null;
            SetValidationError("CurrentProjectUserId", errorMessage);
        }

        private void ValidateAdditionalValues()
        {
            string errorMessage = null;
            SetValidationError("AdditionalValues", errorMessage);
        }

        /// <summary>
        /// Appends root activities and then additional rows after whatever the base class reports.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();

            result.AddRange(from item in _rootActivities select (ViewModel)item);
            result.AddRange(from item in _additionalChildRows select item);

            return result;
        }

        /// <summary>
        /// Routes the child by the collection property name; unknown names go to the base class.
        /// The parent is set after every branch, the base one included.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // add child to the appropriate ViewModelCollection
            if (propertyName == "RootActivities")
            {
                _rootActivities.Add((ActivityTimeRecordingViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalChildRows")
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // set the containing view model as parent
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The cast throws if a different view data type is passed. Each property setter below runs
        /// Validate and its notifications separately.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProjectTimeRecordingRowViewData myViewData = (ProjectTimeRecordingRowViewData)viewData;

            this.Name = myViewData.Name;
            this.CurrentProjectUserId = myViewData.CurrentProjectUserId;
            this.StereoTypeName = myViewData.StereoTypeName;
            this.StereoTypeId = myViewData.StereoTypeId;
            this.StereoTypeHierarchy = myViewData.StereoTypeHierarchy;
            this.ProjectKind = myViewData.ProjectKind;
            _rootActivities.CopyFromViewDataCollection(this, myViewData.RootActivities);
            _additionalChildRows.CopyFromViewDataCollection(this, myViewData.AdditionalChildRows);

            // Assigned after the child collections; the setter only notifies when the dictionary
            // reference differs from the current one.
            AdditionalValues = myViewData.AdditionalValues;

            //update links to working time per day by date view models
            TimeRecordingUtil.FillActivityWorkingTimesPerDayViewModels(this);

        }

        /// <summary>
        /// Writes back Name, StereoTypeName, StereoTypeId, ProjectKind, the root activities and
        /// AdditionalValues; the cast throws for any other view data type.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProjectTimeRecordingRowViewData myViewData = (ProjectTimeRecordingRowViewData)viewData;

            myViewData.Name = this.Name;
            myViewData.StereoTypeName = this.StereoTypeName;
            myViewData.StereoTypeId = this.StereoTypeId;
            myViewData.ProjectKind = this.ProjectKind;
            myViewData.RootActivities = _rootActivities.GetViewDataCollection<ActivityTimeRecordingViewData>();
            myViewData.AdditionalValues = this.AdditionalValues;
        }

        /// <summary>
        /// Lazily yields up to three ids: the row's own, the project user and the stereotype,
        /// skipping each one that is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (CurrentProjectUserId != null)
            {
                yield return CurrentProjectUserId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        /// <summary>
        /// Only RootActivities goes into the composite list, so additional child rows do not appear
        /// in SubElements.
        /// </summary>
        void InitSubElements()
        {
            ObservableCompositeList sublist = new ObservableCompositeList();
            sublist.AddList(this.RootActivities);
            _subElements = sublist;
        }

        /// <summary>
        /// ActivityWorkingTimePerDayViewModels for this project user.
        /// Key is days since start of the TimeRecordingContolViewModel.WorkingTimeIntervalStart.
        /// </summary>
        public Dictionary<int, ActivityWorkingTimePerDayViewModel> ActivityWorkingTimePerDayByDate
        {
            get
            {
                return _activityWorkingTimePerDayByDate;
            }
        }

        /// <summary>
        /// Fills all days with a ActivityWorkingTimePerDayViewModel which are between the given dates
        /// </summary>
        /// <param name="intervalStart">Interval start date</param>
        /// <param name="intervalEnd">Interval end date</param>
        public void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            // Existing entries are dropped first, so each call rebuilds the whole map. If
            // intervalStart's date is after intervalEnd's date the loop never runs and the map
            // stays empty.
            _activityWorkingTimePerDayByDate.Clear();
            // Works on dates only, so time of day is ignored: a start late on one day and an end
            // early two days later yields keys 0, 1 and 2.
            DateTime tmp = intervalStart.Date;
            while (tmp <= intervalEnd.Date)
            {
                int day = (tmp.Date - intervalStart.Date).Days;
                // Each pass produces a new day offset, so this check only guards against a key
                // already being present.
                if (!_activityWorkingTimePerDayByDate.ContainsKey(day))
                {
                    // Placeholder with no project user or activity, zero planned and actual time,
                    // and marked outside the activity's start/end interval.
                    ActivityWorkingTimePerDayViewModel tmpActivityWorkingTimePerDayVm = new ActivityWorkingTimePerDayViewModel();
                    tmpActivityWorkingTimePerDayVm.InitNew(this.EntityId, this);
                    tmpActivityWorkingTimePerDayVm.ProjectUserId = null;
                    tmpActivityWorkingTimePerDayVm.ActivityId = null;
                    tmpActivityWorkingTimePerDayVm.Date = tmp;
                    tmpActivityWorkingTimePerDayVm.PlannedWorkingTime = 0.0;
                    tmpActivityWorkingTimePerDayVm.TotalActualWorkingTime = 0.0;
                    tmpActivityWorkingTimePerDayVm.IsOutOfActivityStartEndInterval = true;

                    _activityWorkingTimePerDayByDate.Add(day, tmpActivityWorkingTimePerDayVm);
                }
                tmp = tmp.Date.AddDays(1.0);
            }
            // Raised once after the whole map is rebuilt, not per added day.
            this.FirePropertyChanged("ActivityWorkingTimePerDayByDate");
        }

        /// <summary>
        /// Set only in the constructor, where it starts hidden with zero values.
        /// </summary>
        public TimeRecordingUtil.RowSummary RowSummary
        {
            get
            {
                return _rowSummary;
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            set
            {
                if (_stereoTypeName != value)
                {
                    string oldValue = _stereoTypeName;
                    // perform simple set operation
                    _stereoTypeName = value;
                    
                    // perform validation - can change validation errors and line
                    Validate();

                    // perform change notification
                    FirePropertyChanged("StereoTypeName");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Same rules as CurrentProjectUserId: always stores and validates, raises "StereoTypeId"
        /// only on a null-to-value change or a difference ignoring version, and always raises
        /// "Item[]".
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                EntityId oldValue = _stereoTypeId;
                // perform simple set operation
                _stereoTypeId = value;
                
                // perform validation - can change validation errors and line
                Validate();

                // perform change notification
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Same pattern as Name: no effect when unchanged, otherwise validates and raises the
        /// property and "Item[]".
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    // perform simple set operation
                    _stereoTypeHierarchy = value;
                    
                    // perform validation - can change validation errors and line
                    Validate();

                    // perform change notification
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateProjectKind()
        {
            string errorMessage = null;
            SetValidationError("ProjectKind", errorMessage);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        private void ValidateRootActivities()
        {
            string errorMessage = null;
            SetValidationError("RootActivities", errorMessage);
        }

        /// <summary>
        /// Compares enum values directly and reports through the indexer as well via "Item[]".
        /// </summary>
        public ProjectKind ProjectKind
        {
            get
            {
                return _projectKind;
            }
            set
            {
                if (_projectKind != value)
                {
                    ProjectKind oldValue = _projectKind;
                    // perform simple set operation
                    _projectKind = value;
                    
                    // perform validation - can change validation errors and line
                    Validate();

                    // perform change notification
                    FirePropertyChanged("ProjectKind");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Plain auto-property: setting it runs no validation and raises no change notification.
        /// </summary>
        public Boolean IsExpanded { get; set; }
        private void ValidateIsExpanded()
        {
            string errorMessage = null;
            SetValidationError("IsExpanded", errorMessage);
        }
    }
}
