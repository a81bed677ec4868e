/*
 * Holds one organization row of a time-recording tree grid: its kind, name, stereotype fields, a
 * dictionary of extra column values, and three child collections (projects, child organizations
 * and additional rows). CopyFromViewData loads the row from its view data: first the scalar
 * values, then the rebuilt child collections, then TimeRecordingUtil is asked to fill the per-day
 * working-time entries. CopyToViewData writes a subset of those values back. A string indexer
 * exposes the named properties and the extra values by key, so each setter raises "Item[]" to
 * refresh indexer bindings. Every setter also reruns Validate, and each of its checks records a
 * null error for its own property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(OrganizationTimeRecordingRowViewData))]
    public class OrganizationTimeRecordingRowViewModel : ValidatingViewModel
    {
        private OrganizationKind _organizationKind;
        private string _name;
        /// <summary>
        /// Together with the two collections below, these are the row's children; GetChildren and
        /// GetTreeGridChildRows concatenate them in the order projects, child organizations,
        /// additional rows.
        /// </summary>
        private readonly ViewModelCollection<ProjectTimeRecordingRowViewModel> _projects = new ViewModelCollection<ProjectTimeRecordingRowViewModel>();
        private readonly ViewModelCollection<OrganizationTimeRecordingRowViewModel> _childOrganizations = new ViewModelCollection<OrganizationTimeRecordingRowViewModel>();
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Can stay null until CopyFromViewData assigns it; the indexer getter checks for null
        /// before reading it.
        /// </summary>
        private Dictionary<string, Object> _additionalValues;
        private ObservableCompositeList _subElements;
        /// <summary>
        /// The key is the day offset from the interval start passed to
        /// FillActivityWorkingTimesPerDayViewModels, so key 0 is the start date itself.
        /// </summary>
        private Dictionary<int, ActivityWorkingTimePerDayViewModel> _activityWorkingTimePerDayByDate = new Dictionary<int, ActivityWorkingTimePerDayViewModel>();
        /// <summary>
        /// Created hidden with both values zero, and nothing in this class replaces it afterwards.
        /// </summary>
        private TimeRecordingUtil.RowSummary _rowSummary;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        public OrganizationTimeRecordingRowViewModel()
            : base()
        {
            // Outside code gets read-only views, so changes must go through CreateItemInProjects,
            // RemoveItemFromProjects or AddChild.
            Projects = new ReadOnlyObservableCollection<ProjectTimeRecordingRowViewModel>(_projects);
            ChildOrganizations = new ReadOnlyObservableCollection<OrganizationTimeRecordingRowViewModel>(_childOrganizations);
            // Must run after both wrappers are assigned, because InitSubElements adds those
            // wrapper instances to the composite list.
            InitSubElements();
            _rowSummary = new TimeRecordingUtil.RowSummary(Visibility.Hidden, 0d, 0d);
            // Only the projects collection is passed to ObserveChildren here; child organizations
            // and additional rows are not.
            base.ObserveChildren(_projects);
        }


        public OrganizationKind OrganizationKind
        {
            get
            {
                return _organizationKind;
            }
            set
            {
                // The value, Validate and the notifications run only on an actual change; "Item[]"
                // is raised too because the indexer also returns this value.
                if (_organizationKind != value)
                {
                    _organizationKind = value;
                    Validate();
                    FirePropertyChanged(nameof(OrganizationKind));
                    FirePropertyChanged("Item[]");
                }
            }
        }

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
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public ReadOnlyObservableCollection<ProjectTimeRecordingRowViewModel> Projects { get; private set; }

        /// <param name="localInitialization">If the new item should be initialized locally or it should initilized by the service.</param>
        public ProjectTimeRecordingRowViewModel CreateItemInProjects(bool localInitialization)
        {
            ProjectTimeRecordingRowViewModel item;
            // With local initialization the new project row is initialized with this row's
            // EntityId and this row as parent; otherwise ViewModelService creates and initializes
            // it.
            if (localInitialization)
            {
                item = new ProjectTimeRecordingRowViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProjectTimeRecordingRowViewModel>(this, 0, null);
            }
            // In both cases the item is added with this row as owner and then returned to the
            // caller.
            _projects.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the given viewmodel from the Projects.
        /// </summary>
        /// <param name="item">The viewmodel to remove from Projects.</param>
        public void RemoveItemFromProjects(ProjectTimeRecordingRowViewModel item)
        {
            _projects.Remove(item);
        }

        public ReadOnlyObservableCollection<OrganizationTimeRecordingRowViewModel> ChildOrganizations { get; private set; }

        public Dictionary<string, Object> AdditionalValues
        {
            get
            {
                return this._additionalValues;
            }
            // Only CopyFromViewData assigns this, and the comparison is by reference, so assigning
            // the same dictionary instance again does nothing.
            private set
            {
                if (this._additionalValues != value)
                {
                    this._additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public Object this[string index]
        {
            get
            {
                // Dictionary entries take precedence: if AdditionalValues contains a "Name" key,
                // that entry is returned instead of the Name property.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                if (index == "OrganizationKind")
                {
                    return OrganizationKind;
                }
                if (index == "Name")
                {
                    return Name;
                }
                if (index == nameof(StereoTypeName))
                {
                    return StereoTypeName;
                }
                if (index == nameof(StereoTypeId))
                {
                    return StereoTypeId;
                }
                if (index == nameof(StereoTypeHierarchy))
                {
                    return StereoTypeHierarchy;
                }
                // Keys that are neither in the dictionary nor a known property return null.
                return null;
            }
            set
            {
                // The casts require a value of the matching type; for example, assigning null
                // under "OrganizationKind" throws when it is unboxed to the enum.
                if (index == "OrganizationKind")
                {
                    this.OrganizationKind = (OrganizationKind)value;
                }
                else if (index == "Name")
                {
                    this.Name = (String)value;
                }
                else if (index == nameof(StereoTypeName))
                {
                    StereoTypeName = (String)value;
                }
                else if (index == nameof(StereoTypeId))
                {
                    StereoTypeId = (EntityId)value;
                }
                else if (index == nameof(StereoTypeHierarchy))
                {
                    StereoTypeHierarchy = (String)value;
                }
                else
                {
                    // Any other key is stored in the dictionary without running Validate. A named
                    // key that is also in the dictionary is read from the dictionary by the getter
                    // but written to the property here.
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                // A new wrapper is created on every get, unlike Projects and ChildOrganizations,
                // which are created once in the constructor.
                return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }

        /// <summary>
        /// Builds a fresh list on each call, so callers can change it without affecting the row's
        /// collections.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> childRows = new List<ViewModel>();
            childRows.AddRange(_projects.Cast<ViewModel>());
            childRows.AddRange(_childOrganizations.Cast<ViewModel>());
            childRows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return childRows;
        }

        /// <summary>
        /// Each check clears the error of its property by setting null; this runs after every
        /// property change.
        /// </summary>
        protected override void Validate()
        {
            ValidateOrganizationKind();
            ValidateName();
            ValidateProjects();
            ValidateChildOrganizations();
            ValidateAdditionalValues();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateIsExpanded();
        }

        private void ValidateOrganizationKind()
        {
            string result = null;
            SetValidationError(nameof(OrganizationKind), result);
        }
        private void ValidateName()
        {
            string result = null;
            SetValidationError(nameof(Name), result);
        }
        private void ValidateAdditionalValues()
        {
            string result = null;
            SetValidationError(nameof(AdditionalValues), result);
        }

        protected override List<ViewModel> GetChildren()
        {
            // The base class's children come first, followed by the three collections in the same
            // order used by GetTreeGridChildRows.
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_projects.Cast<ViewModel>());
            result.AddRange(_childOrganizations.Cast<ViewModel>());
            result.AddRange(_additionalChildRows.Cast<ViewModel>());
            return result;
        }


        /// <summary>
        /// The child is routed by collection name; names this class does not handle go to the base
        /// class. The parent is set in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Projects")
            {
                _projects.Add((ProjectTimeRecordingRowViewModel)childViewModel);
            }
            else if (propertyName == "ChildOrganizations")
            {
                _childOrganizations.Add((OrganizationTimeRecordingRowViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalChildRows")
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the view data is of a different type.
            OrganizationTimeRecordingRowViewData viewElement = (OrganizationTimeRecordingRowViewData)viewData;
            this.OrganizationKind = viewElement.OrganizationKind;
            this.Name = viewElement.Name;
            StereoTypeName = viewElement.StereoTypeName;
            StereoTypeId = viewElement.StereoTypeId;
            StereoTypeHierarchy = viewElement.StereoTypeHierarchy;
            // The child collections are rebuilt after the scalar values, and the per-day entries
            // are filled last, after everything else has been loaded.
            _projects.CopyFromViewDataCollection(this, viewElement.Projects);
            _childOrganizations.CopyFromViewDataCollection(this, viewElement.ChildOrganizations);
            _additionalChildRows.CopyFromViewDataCollection(this, viewElement.AdditionalChildRows);
            this.AdditionalValues = viewElement.AdditionalValues;
            TimeRecordingUtil.FillActivityWorkingTimesPerDayViewModels(this);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only kind, name, stereotype name and id, projects and the additional-values
            // dictionary are written back; StereoTypeHierarchy, child organizations and additional
            // rows are not.
            OrganizationTimeRecordingRowViewData viewElement = (OrganizationTimeRecordingRowViewData)viewData;
            viewElement.OrganizationKind = this.OrganizationKind;
            viewElement.Name = this.Name;
            viewElement.StereoTypeName = StereoTypeName;
            viewElement.StereoTypeId = StereoTypeId;
            viewElement.Projects = _projects.GetViewDataCollection<ProjectTimeRecordingRowViewData>();
            viewElement.AdditionalValues = this.AdditionalValues;
        }



        /// <summary>
        /// Yields zero, one or two ids, skipping any that are null.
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
        }

        #region Sub elements

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }
        private void InitSubElements()
        {
            // Child organizations are added before projects, the reverse of the order used by
            // GetTreeGridChildRows.
            ObservableCompositeList list = new ObservableCompositeList();
            list.AddList(ChildOrganizations);
            list.AddList(Projects);
            _subElements = list;
        }
        #endregion

        #region Time recording element

        public Dictionary<int, ActivityWorkingTimePerDayViewModel> ActivityWorkingTimePerDayByDate
        {
            get { return _activityWorkingTimePerDayByDate; }
        }

        /// <summary>
        /// Rebuilds the dictionary with one placeholder per calendar day, ignoring time of day. For
        /// example, a start of 3 Jan 14:00 and an end of 5 Jan 09:00 give keys 0, 1 and 2 for 3, 4
        /// and 5 Jan at midnight. An end that falls on an earlier date than the start leaves the
        /// dictionary empty.
        /// </summary>
        public void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            this._activityWorkingTimePerDayByDate.Clear();
            DateTime day = intervalStart.Date;
            while (day <= intervalEnd.Date)
            {
                int dayNumber = (day.Date - intervalStart.Date).Days;
                if (!this._activityWorkingTimePerDayByDate.ContainsKey(dayNumber))
                {
                    // Each placeholder has no project user or activity, zero planned and actual
                    // time, and is flagged as outside the activity's start/end interval.
                    ActivityWorkingTimePerDayViewModel item = new ActivityWorkingTimePerDayViewModel();
                    item.InitNew(EntityId, this);
                    item.ProjectUserId = null;
                    item.ActivityId = null;
                    item.Date = day;
                    item.PlannedWorkingTime = 0;
                    item.TotalActualWorkingTime = 0;
                    item.IsOutOfActivityStartEndInterval = true;
                    this._activityWorkingTimePerDayByDate.Add(dayNumber, item);
                }
                day = day.Date.AddDays(1);
            }

            // Raised once after the loop, not once per added day.
            this.FirePropertyChanged(nameof(this.ActivityWorkingTimePerDayByDate));
        }

        public TimeRecordingUtil.RowSummary RowSummary
        {
            get { return _rowSummary; }
        }
        #endregion

        #region Stereotype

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
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // Unlike the other setters, this always assigns and validates. StereoTypeId is
                // raised when the id goes from null to a value, or when it changes while ignoring
                // version, so a change of version alone raises only "Item[]".
                EntityId old = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((old == null && _stereoTypeId != null) || (old != null && !old.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
                FirePropertyChanged("Item[]");
            }
        }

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
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateStereoTypeName()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeName), result);
        }
        private void ValidateStereoTypeId()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeId), result);
        }
        private void ValidateStereoTypeHierarchy()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeHierarchy), result);
        }
        #endregion

        private void ValidateProjects()
        {
            string result = null;
            SetValidationError(nameof(Projects), result);
        }

        private void ValidateChildOrganizations()
        {
            string result = null;
            SetValidationError(nameof(ChildOrganizations), result);
        }

        /// <summary>
        /// A plain auto-property: setting it raises no notification and does not run Validate,
        /// although Validate includes a check for it.
        /// </summary>
        public bool IsExpanded { get; set; }

        private void ValidateIsExpanded()
        {
            string result = null;
            SetValidationError(nameof(IsExpanded), result);
        }
    }
}
