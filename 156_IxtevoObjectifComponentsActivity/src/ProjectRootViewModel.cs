/*
 * Defines the project root row of a project plan view model. It is filled from
 * ProjectRootViewData, owns the root activities and extra child rows as child view models, and
 * exposes a string indexer that resolves a name first from AdditionalValues and then from named
 * fields. CopyFromViewData loads data in a fixed order, prunes root activities when the single
 * root activity changes during a subset load, recomputes editability and the create row's owner,
 * and sorts the roots by Position. Setters raise their own change plus "Item[]", and the
 * constructor turns every "Item[]" into a refresh of IsCalculatedDurationOutOfBounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ProjectRootViewData))]
    [IsRefreshContextData]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public partial class ProjectRootViewModel : ValidatingViewModel, IActivityView, IGanttViewProjectSettings
    {
        /// <summary>
        /// Only this class adds to or removes from these collections. Outside code sees the roots
        /// through the read-only RootActivities wrapper.
        /// </summary>
        private readonly ViewModelCollection<ActivityViewModel> _rootActivities = new ViewModelCollection<ActivityViewModel>();
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

        public ProjectRootViewModel()
        {
            // The wrapper shows later additions and removals in _rootActivities, so it is created
            // once and never replaced.
            RootActivities = new ReadOnlyObservableCollection<ActivityViewModel>(_rootActivities);
            StereoTypesWithHiddenCreateActivityCommand = new HashSet<string>();
            AvailableStereoTypesForCreationOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();
            AvailableStereoTypesForEditOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();

            // IsCalculatedDurationOutOfBounds depends on dates read through the indexer, so every
            // indexer-wide change refreshes it.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Item[]")
                    FirePropertyChanged(nameof(IsCalculatedDurationOutOfBounds));
            };

            ObserveChildren<ActivityViewModel>(_rootActivities);
        }

        public ViewModel AsViewModel
        {
            get { return this; }
        }

        public event EventHandler<EventArgs> InputControlCollectionChanged;

        public event EventHandler<EventArgs> SubElementsCollectionChanged;

        /// <summary>
        /// Yields the single root activity's id when there is one, and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (SingleRootActivityId == null)
                yield break;
            yield return SingleRootActivityId;
        }

        /// <summary>
        /// Holds the SingleRootActivityId seen on the previous load, so CopyFromViewData can tell
        /// when it changed.
        /// </summary>
        private EntityId PrevSingleRootActivityId { get; set; }

        #region Properties

        private string _name;

        /// <summary>
        /// Skips unchanged names. Otherwise it runs the hooks around the assignment, validates, and
        /// raises Name and "Item[]".
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;
                OnNameChanging(value);
                _name = value;
                OnNameChanged();
                Validate();
                FirePropertyChanged(nameof(Name));
                FirePropertyChanged("Item[]");
            }
        }

        public ReadOnlyObservableCollection<ActivityViewModel> RootActivities { get; private set; }

        private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Compared by reference, so the notifications fire only when a different dictionary is
        /// assigned. Every property that reads through the indexer is then raised again, because
        /// its value may have moved.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                if (_additionalValues == value)
                    return;
                OnAdditionalValuesChanging(value);
                _additionalValues = value;
                OnAdditionalValuesChanged();
                FirePropertyChanged(nameof(StartDate));
                FirePropertyChanged(nameof(EndDate));
                FirePropertyChanged(nameof(DurationInTicks));
                FirePropertyChanged(nameof(WorkloadInResourceTicks));
                FirePropertyChanged(nameof(CurrentStateId));
                FirePropertyChanged(nameof(CurrentStateIcon));
                FirePropertyChanged(nameof(CurrentStateName));
                FirePropertyChanged(nameof(SchedulingKind));
                FirePropertyChanged(nameof(CustomColor));
                FirePropertyChanged(nameof(StereoTypeCustomColor));
                FirePropertyChanged(nameof(IsCriticalPath));
                Validate();
                FirePropertyChanged(nameof(AdditionalValues));
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// The getter tries AdditionalValues first, then a fixed list of named fields, and returns
        /// null for anything else.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // Dictionary entries take precedence. For example, an AdditionalValues entry under
                // "Name" is returned instead of the Name property.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];
                switch (index)
                {
                    case nameof(Name):
                        return Name;
                    case nameof(StereoTypeHierarchy):
                        return StereoTypeHierarchy;
                    case nameof(Uuid):
                        return Uuid;
                    case nameof(StereoTypeName):
                        return StereoTypeName;
                    case nameof(StereoTypeId):
                        return StereoTypeId;
                    case nameof(ProjectKind):
                        return ProjectKind;
                    case nameof(CalculatedStartDate):
                        return CalculatedStartDate;
                    case nameof(CalculatedEndDate):
                        return CalculatedEndDate;
                    case nameof(SingleRootActivityId):
                        return SingleRootActivityId;
                    case nameof(ParentOrganizationName):
                        return ParentOrganizationName;
                    case nameof(ParentOrganizationId):
                        return ParentOrganizationId;
                    case nameof(CurrentStateIcon):
                        return CurrentStateIcon;
                    case nameof(CurrentStateName):
                        return CurrentStateName;
                    case nameof(CurrentStateId):
                        return CurrentStateId;
                    case nameof(TopMostCustomizedViewTypeUuid):
                        return TopMostCustomizedViewTypeUuid;
                    case nameof(ActivityStereoTypeIdsWithCreateRights):
                        return ActivityStereoTypeIdsWithCreateRights;
                    case nameof(ActivityStereoTypeIdsWithEditRights):
                        return ActivityStereoTypeIdsWithEditRights;
                }
                return null;
            }
            set
            {
                // Only these five names go to real properties. Any other name, including ones the
                // getter maps to fields such as "Uuid", is stored in AdditionalValues, and since
                // the getter checks the dictionary first, that stored value is what it returns
                // afterwards.
                switch (index)
                {
                    case nameof(Name):
                        Name = (string)value;
                        return;
                    case nameof(StereoTypeHierarchy):
                        StereoTypeHierarchy = (string)value;
                        return;
                    case nameof(TopMostCustomizedViewTypeUuid):
                        TopMostCustomizedViewTypeUuid = (Guid)value;
                        return;
                    case nameof(ActivityStereoTypeIdsWithCreateRights):
                        ActivityStereoTypeIdsWithCreateRights = (List<string>)value;
                        return;
                    case nameof(ActivityStereoTypeIdsWithEditRights):
                        ActivityStereoTypeIdsWithEditRights = (List<string>)value;
                        return;
                }
                // A dictionary write raises only "Item[]", not the property named by the key.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Builds a new read-only wrapper on each read.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);

        /// <summary>
        /// Returns a new list with the root activities first and the additional rows after them.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var childRows = new List<ViewModel>();
            childRows.AddRange(_rootActivities.Cast<ViewModel>());
            childRows.AddRange(_additionalChildRows);
            return childRows;
        }

        /// <summary>
        /// Extends the base children with both owned collections, in the same order as the tree
        /// grid rows.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_rootActivities.Cast<ViewModel>());
            children.AddRange(_additionalChildRows);
            return children;
        }

        /// <summary>
        /// Picks the target collection from the property name. A RootActivities child must be an
        /// ActivityViewModel or the cast throws. Names other than RootActivities and
        /// AdditionalChildRows go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if (propertyName == nameof(RootActivities))
                _rootActivities.Add((ActivityViewModel)childViewModel);
            else if (propertyName == nameof(AdditionalChildRows))
                _additionalChildRows.Add(childViewModel);
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set on every branch, including children handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        private bool _isExpanded;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                    return;
                _isExpanded = value;
                FirePropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Resolved through ProjectPlanViewModelUtil on every read, not cached.
        /// </summary>
        public ViewModel GanttViewModel => ProjectPlanViewModelUtil.GetGanttViewModel(this);

        private ObservableCompositeList _subElements;

        /// <summary>
        /// Created on first access over RootActivities, and its CollectionChanged is forwarded as
        /// SubElementsCollectionChanged from then on.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get
            {
                if (_subElements != null)
                    return _subElements;
                _subElements = new ObservableCompositeList();
                _subElements.AddList(RootActivities);
                _subElements.CollectionChanged += OnSubElementsCollectionChanged;
                return _subElements;
            }
        }

        private void OnSubElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SubElementsCollectionChanged?.Invoke(this, e);
        }

        private Guid _uuid;

        public Guid Uuid
        {
            get => _uuid;
            internal set
            {
                if (_uuid == value)
                    return;
                _uuid = value;
                FirePropertyChanged(nameof(Uuid));
                FirePropertyChanged("Item[]");
            }
        }

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy == value)
                    return;
                OnStereoTypeHierarchyChanging(value);
                _stereoTypeHierarchy = value;
                OnStereoTypeHierarchyChanged();
                Validate();
                FirePropertyChanged(nameof(StereoTypeHierarchy));
                FirePropertyChanged("Item[]");
            }
        }

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName == value)
                    return;
                _stereoTypeName = value;
                FirePropertyChanged(nameof(StereoTypeName));
                FirePropertyChanged("Item[]");
            }
        }

        private EntityId _stereoTypeId;

        /// <summary>
        /// Always assigns. The named event follows the version-ignoring comparison, while "Item[]"
        /// fires on every assignment.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                EntityId prevValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((prevValue == null && _stereoTypeId != null) || (prevValue != null && !prevValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        private ProjectKind _projectKind;

        public ProjectKind ProjectKind
        {
            get => _projectKind;
            internal set
            {
                if (_projectKind == value)
                    return;
                _projectKind = value;
                FirePropertyChanged(nameof(ProjectKind));
                FirePropertyChanged("Item[]");
            }
        }

        private DateTime _calculatedStartDate;

        public DateTime CalculatedStartDate
        {
            get => _calculatedStartDate;
            internal set
            {
                if (_calculatedStartDate == value)
                    return;
                _calculatedStartDate = value;
                FirePropertyChanged(nameof(CalculatedStartDate));
                FirePropertyChanged("Item[]");
            }
        }

        private DateTime _calculatedEndDate;

        /// <summary>
        /// Both calculated dates stay at default(DateTime) until view data supplies a value, which
        /// the baseline getters treat as missing.
        /// </summary>
        public DateTime CalculatedEndDate
        {
            get => _calculatedEndDate;
            internal set
            {
                if (_calculatedEndDate == value)
                    return;
                _calculatedEndDate = value;
                FirePropertyChanged(nameof(CalculatedEndDate));
                FirePropertyChanged("Item[]");
            }
        }

        private EntityId _currentStateId;

        public EntityId CurrentStateId
        {
            get => _currentStateId;
            internal set
            {
                EntityId prevValue = _currentStateId;
                _currentStateId = value;
                if ((prevValue == null && _currentStateId != null) || (prevValue != null && !prevValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        private EntityId _singleRootActivityId;

        public EntityId SingleRootActivityId
        {
            get => _singleRootActivityId;
            internal set
            {
                EntityId prevValue = _singleRootActivityId;
                _singleRootActivityId = value;
                if ((prevValue == null && _singleRootActivityId != null) || (prevValue != null && !prevValue.EqualsIgnoreVersion(_singleRootActivityId)))
                {
                    FirePropertyChanged(nameof(SingleRootActivityId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// With local initialization the item is created directly with this project's EntityId.
        /// Otherwise ViewModelService creates it. In both cases the item is added to the roots with
        /// this project as its owner.
        /// </summary>
        public ActivityViewModel CreateItemInRootActivities(bool localInitialization)
        {
            ActivityViewModel item;
            if (localInitialization)
            {
                item = new ActivityViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ActivityViewModel>(this);
            }
            _rootActivities.Add(this, item);
            return item;
        }

        public void RemoveItemFromRootActivities(ActivityViewModel item)
        {
            _rootActivities.Remove(item);
        }
        #endregion Properties

        /// <summary>
        /// Runs every property validator. Since each one sets a null message, the pass clears all
        /// of these errors.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateRootActivities();
            ValidateAdditionalValues();
            ValidateIsExpanded();
            ValidateUuid();
            ValidateStereoTypeHierarchy();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateProjectKind();
            ValidateCalculatedStartDate();
            ValidateCalculatedEndDate();
            ValidateCurrentStateId();
            ValidateFixedPlannedWorkloadInTicks();
            ValidateWorkloadFromRequirements();
            ValidateCustomColor();
            ValidateStereoTypeCustomColor();
            ValidateStartDate();
            ValidateEndDate();
            ValidateSchedulingKind();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateDurationUnit();
            ValidateWorkloadUnit();
            ValidateDurationInTicks();
            ValidateWorkloadInResourceTicks();
            ValidatePercentageDone();
            ValidateRestrictionDate();
            ValidateCalculationMode();
            ValidateRestriction();
            ValidateSingleRootActivityId();
            ValidateParentOrganizationName();
            ValidateParentOrganizationId();
            ValidateTopMostCustomizedViewTypeUuid();
            ValidatePrevSingleRootActivityId();
            ValidateIsEditable();
            ValidateCanHaveInlineActivityButton();
            ValidateActivityStereoTypeIdsWithCreateRights();
            ValidateActivityStereoTypeIdsWithEditRights();
            ValidateAvailableStereoTypesForCreationOfActivities();
            ValidateAvailableStereoTypesForEditOfActivities();
            ValidateStereoTypesWithHiddenCreateActivityCommand();
            ValidateAreAvailableStereoTypesInitialized();
            ValidateCreateActivityViewModel();
        }

        /// <summary>
        /// The order matters. Scalar fields, including SingleRootActivityId, are set first; then
        /// the collections; then AdditionalValues, whose change notifications recompute StartDate
        /// and EndDate with the new single root id already in place.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProjectRootViewData)viewData;
            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            Uuid = data.Uuid;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            ProjectKind = data.ProjectKind;
            CalculatedStartDate = data.CalculatedStartDate;
            CalculatedEndDate = data.CalculatedEndDate;
            SingleRootActivityId = data.SingleRootActivityId;
            ParentOrganizationName = data.ParentOrganizationName;
            ParentOrganizationId = data.ParentOrganizationId;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            CurrentStateId = data.CurrentStateId;
            TopMostCustomizedViewTypeUuid = data.TopMostCustomizedViewTypeUuid;
            ActivityStereoTypeIdsWithCreateRights = data.ActivityStereoTypeIdsWithCreateRights;
            ActivityStereoTypeIdsWithEditRights = data.ActivityStereoTypeIdsWithEditRights;

            _rootActivities.CopyFromViewDataCollection(this, data.RootActivities);
            _additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);
            AdditionalValues = data.AdditionalValues;

            // Pruning runs only when the single root activity changed and the incoming roots are a
            // subset with items. For example, local roots A, B and C with incoming items A and C
            // remove B. Matching uses EntityId and ignores version.
            if (!EntityId.AreEqualIgnoreVersion(PrevSingleRootActivityId, SingleRootActivityId) && data.RootActivities.IsSubset && data.RootActivities.Items != null)
            {
                foreach (var rootActivityViewModel in RootActivities.ToList())
                {
                    if (data.RootActivities.Items.FirstOrDefault(a => rootActivityViewModel.EntityId.EqualsIgnoreVersion(a.EntityId)) == null)
                    {
                        RemoveItemFromRootActivities(rootActivityViewModel);
                    }
                }
            }

            // Editable only for a real entity (EntityIdKind.Entity) with write access;
            // IsProgramActivity is always false here.
            IsEditable = data.EntityIdKind == EntityIdKind.Entity && !IsProgramActivity && HasWriteAccessKind;
            // Updated only after the comparison above, so the next load compares against this
            // load's id.
            PrevSingleRootActivityId = SingleRootActivityId;
            CanHaveInlineActivityButton = true;

            this.UpdateCreateActivityViewModelState();

            // Reorders the roots by their Position after all additions and removals.
            _rootActivities.Sort(child => child.Position);

            // Raised explicitly because the inputs to CanInitCreateActivityViewModel may have
            // changed without raising its notification.
            FirePropertyChanged(nameof(CanInitCreateActivityViewModel));
        }

        /// <summary>
        /// Yields only the ids that are not null, starting with the project's own EntityId.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (SingleRootActivityId != null)
                yield return SingleRootActivityId;
            if (ParentOrganizationId != null)
                yield return ParentOrganizationId;
            if (CurrentStateId != null)
                yield return CurrentStateId;
        }

        /// <summary>
        /// Outside an OrganizationPlanViewModel, a new default settings object is returned on every
        /// call, and each label property read pays for that.
        /// </summary>
        public GanttActivityLabelSettings GetActivityLabelSettings()
        {
            if (GanttViewModel is OrganizationPlanViewModel organizationPlanViewModel)
                return organizationPlanViewModel.ActivityLabelSettings;
            return new GanttActivityLabelSettings();
        }
    }
}
