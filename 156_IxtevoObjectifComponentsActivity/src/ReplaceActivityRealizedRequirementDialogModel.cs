/*
 * Drives a dialog for replacing what an activity realizes with a selection from a tree of
 * contained requirements. CopyFromViewData loads scalar fields and two child collections from
 * ReplaceActivityRealizedRequirementDialogData, builds the grid columns, then walks the
 * requirement tree to preselect each requirement and set its relative workloads. Those
 * preselections come from ExistingRealizedRequirements, or, once InitFromActivityDialog has
 * supplied both of its collections, from the activity dialog's initial and current assignments.
 * ReplacedWorkload sums the selected requirements' share of planned workload, and collection
 * observation raises its change notification. CopyToViewData writes the same fields back, and
 * every property setter reruns the full Validate pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Ties this model to its data type; CopyFromViewData and CopyToViewData both cast the incoming
    /// ViewData to this type, so any other type throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ReplaceActivityRealizedRequirementDialogData))]
    public class ReplaceActivityRealizedRequirementDialogModel : ValidatingViewModel
    {
        #region SubElements Tree

        /// <summary>
        /// Backing field for property SubElements
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Initializes the tree and adds the children
        /// </summary>
        private void InitSubElements()
        {
            // Called from the constructor only after ContainedRequirements has been assigned, so
            // the list added here is the read-only wrapper over _containedRequirements, and tree
            // changes flow through it.
            _subElements = new ObservableCompositeList();
            _subElements.AddList(ContainedRequirements);
        }

        /// <summary>
        /// Root list for the tree view; created once in the constructor and never replaced, so it
        /// has no setter and raises no change notification.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Criteria to use for sorting the tree
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.PositionAndName;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get {
                return _subElementsSortCriteria;
            }
            set {
                // Guard keeps a repeated assignment of the same criteria from raising a redundant
                // notification; this setter does not call Validate.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        #endregion

        #region Simple Properties

        /// <summary>
        /// Backing field for property DefaultWorkingTimePerDay
        /// </summary>
        private long _defaultWorkingTimePerDay;

        /// <summary>
        /// Backing field for property ActivityId
        /// </summary>
        private EntityId _activityId;

        /// <summary>
        /// Backing field for property ActivityName
        /// </summary>
        private string _activityName;

        /// <summary>
        /// Backing field for property RequirementId
        /// </summary>
        private EntityId _requirementId;

        /// <summary>
        /// Backing field for property RequirementName
        /// </summary>
        private string _requirementName;

        /// <summary>
        /// Backing field for property RequirementPlannedWorkload
        /// </summary>
        private long _requirementPlannedWorkload;

        /// <summary>
        /// Backing field for property RequirementRelativeWorkload
        /// </summary>
        private double _requirementRelativeWorkload;

        /// <summary>
        /// Backing field for property RequirementRealizedWorkload
        /// </summary>
        private double _requirementRealizedWorkload;

        /// <summary>
        /// Setter pattern shared by the string and numeric properties: compare, store, rerun every
        /// validator through Validate, then notify, so validation state is current when listeners
        /// react.
        /// </summary>
        public string ActivityName
        {
            get
            {
                return _activityName;
            }
            set
            {
                if (_activityName != value)
                {
                    string oldValue = _activityName;
                    _activityName = value;
                    Validate();
                    FirePropertyChanged("ActivityName");
                }
            }
        }

        public string RequirementName
        {
            get
            {
                return _requirementName;
            }
            set
            {
                if (_requirementName != value)
                {
                    string oldValue = _requirementName;
                    _requirementName = value;
                    Validate();
                    FirePropertyChanged("RequirementName");
                }
            }
        }

        public EntityId ActivityId
        {
            get
            {
                return _activityId;
            }
            set
            {
                EntityId oldValue = _activityId;
                _activityId = value;
                Validate();
                // No equality guard precedes the store, so every assignment validates, but the
                // notification compares ignoring version: an id whose only change is its version
                // is stored without raising ActivityId, and null to null raises nothing.
                if ((oldValue == null && _activityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_activityId)))
                {
                    FirePropertyChanged("ActivityId");
                }
            }
        }

        public EntityId RequirementId
        {
            get
            {
                return _requirementId;
            }
            set
            {
                EntityId oldValue = _requirementId;
                _requirementId = value;
                Validate();
                // Same version-insensitive notification rule as ActivityId; GetObservedEntityIds
                // reads this value, so it decides which entity is observed.
                if ((oldValue == null && _requirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
                {
                    FirePropertyChanged("RequirementId");
                }
            }
        }
        #endregion
        #region Collections

        /// <summary>
        /// Initializes the collections and observes selection changes to update the replaced workload.
        /// </summary>
        public ReplaceActivityRealizedRequirementDialogModel()
        {
            // Each public collection is a single read-only wrapper over a private
            // ViewModelCollection, so changes made through the Create/Remove methods, AddChild and
            // CopyFromViewData show up in bindings without replacing the wrapper.
            ContainedRequirements = new ReadOnlyObservableCollection<ReplaceReqContainedRequirementViewModel>(_containedRequirements);
            ExistingRealizedRequirements = new ReadOnlyObservableCollection<ReplaceReqDialogRealizedRequirementViewModel>(_existingRealizedRequirements);
            InitSubElements();
            // Registers NotifyReplacedWorkload for the three listed property names on contained
            // items, so selecting, deselecting or editing a selected share leads to a
            // ReplacedWorkload notification.
            _containedRequirements.Observe(this, NotifyReplacedWorkload, new string[] { "IsSelectedRequirement", "SelectedRelativeWorkload", "ContainedRequirementSelectionChanged"});
        }

        /// <summary>
        /// Notifies if any property that affects the replaced workload has changed.
        /// </summary>
        private void NotifyReplacedWorkload()
        {
            // ReplacedWorkload has no backing field and is recomputed on each read, so this event
            // is what makes bound views read it again.
            FirePropertyChanged("ReplacedWorkload");
        }

        /// <summary>
        /// Holds all requirements in the Requirement Tab.
        /// </summary>
        public ReadOnlyObservableCollection<ReplaceReqContainedRequirementViewModel> ContainedRequirements { get; private set; }

        /// <summary>
        /// Owning store behind ContainedRequirements and, through it, SubElements; only this class
        /// adds or removes items.
        /// </summary>
        private readonly ViewModelCollection<ReplaceReqContainedRequirementViewModel> _containedRequirements = new ViewModelCollection<ReplaceReqContainedRequirementViewModel>();

        /// <summary>
        /// Creates an item in the 'ContainedRequirements' collection. The new item is not added to the collection!
        /// </summary>
        public ReplaceReqContainedRequirementViewModel CreateItemInContainedRequirements(bool localInitialization)
        {
            ReplaceReqContainedRequirementViewModel item;
            // True builds the item here with InitNew, passing this model's EntityId and this model
            // as parent; false lets ViewModelService create and initialize it with this model as
            // parent.
            if (localInitialization)
            {
                item = new ReplaceReqContainedRequirementViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ReplaceReqContainedRequirementViewModel>(this);
            }
            // Both branches reach this call, which registers the item with this model as owner
            // before it is returned.
            _containedRequirements.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the 'ContainedRequirements' collection.
        /// </summary>
        public void RemoveItemFromContainedRequirements(ReplaceReqContainedRequirementViewModel item)
        {
            // Removal from the private store also removes the item from the ContainedRequirements
            // wrapper and from the SubElements tree.
            _containedRequirements.Remove(item);
        }

        /// <summary>
        /// Contains all requirements already realized by the activity.
        /// </summary>
        public ReadOnlyObservableCollection<ReplaceReqDialogRealizedRequirementViewModel> ExistingRealizedRequirements { get; private set; }

        /// <summary>
        /// Owning store behind ExistingRealizedRequirements; UpdateRelativeWorkloadsForRequirement
        /// searches it by RequirementId to find what the activity already realizes.
        /// </summary>
        private readonly ViewModelCollection<ReplaceReqDialogRealizedRequirementViewModel> _existingRealizedRequirements = new ViewModelCollection<ReplaceReqDialogRealizedRequirementViewModel>();

        /// <summary>
        /// Creates an item in the 'ExistingRealizedRequirements' collection. The new item is not added to the collection!
        /// </summary>
        public ReplaceReqDialogRealizedRequirementViewModel CreateItemInExistingRealizedRequirements(bool localInitialization)
        {
            // Same two creation paths as CreateItemInContainedRequirements, here for items of the
            // already-realized list.
            ReplaceReqDialogRealizedRequirementViewModel item;
            if (localInitialization)
            {
                item = new ReplaceReqDialogRealizedRequirementViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ReplaceReqDialogRealizedRequirementViewModel>(this);
            }
            // The item is registered with this model as owner before it is returned.
            _existingRealizedRequirements.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the 'ExistingRealizedRequirements' collection.
        /// </summary>
        public void RemoveItemFromExistingRealizedRequirements(ReplaceReqDialogRealizedRequirementViewModel item)
        {
            _existingRealizedRequirements.Remove(item);
        }

        /// <summary>
        /// Copied to and from the view data like the other scalars; the getter and setter follow
        /// the compare, store, validate, notify pattern.
        /// </summary>
        public long DefaultWorkingTimePerDay
        {
            get
            {
                return _defaultWorkingTimePerDay;
            }
            set
            {
                if (_defaultWorkingTimePerDay != value)
                {
                    long oldValue = _defaultWorkingTimePerDay;
                    _defaultWorkingTimePerDay = value;
                    Validate();
                    FirePropertyChanged("DefaultWorkingTimePerDay");
                }
            }
        }

        /// <summary>
        /// Planned workload of the requirement being replaced, as loaded from the view data.
        /// </summary>
        public long RequirementPlannedWorkload
        {
            get
            {
                return _requirementPlannedWorkload;
            }
            set
            {
                if (_requirementPlannedWorkload != value)
                {
                    long oldValue = _requirementPlannedWorkload;
                    _requirementPlannedWorkload = value;
                    Validate();
                    FirePropertyChanged("RequirementPlannedWorkload");
                }
            }
        }

        /// <summary>
        /// The setter compares doubles with exact inequality, so any tiny difference counts as a
        /// change and triggers validation and notification.
        /// </summary>
        public double RequirementRelativeWorkload
        {
            get
            {
                return _requirementRelativeWorkload;
            }
            set
            {
                if (_requirementRelativeWorkload != value)
                {
                    double oldValue = _requirementRelativeWorkload;
                    _requirementRelativeWorkload = value;
                    Validate();
                    FirePropertyChanged("RequirementRelativeWorkload");
                }
            }
        }

        /// <summary>
        /// Same exact double comparison as RequirementRelativeWorkload.
        /// </summary>
        public double RequirementRealizedWorkload
        {
            get
            {
                return _requirementRealizedWorkload;
            }
            set
            {
                if (_requirementRealizedWorkload != value)
                {
                    double oldValue = _requirementRealizedWorkload;
                    _requirementRealizedWorkload = value;
                    Validate();
                    FirePropertyChanged("RequirementRealizedWorkload");
                }
            }
        }

        /// <summary>
        /// Grid columns. Content must be calculated.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

        /// <summary>
        /// Gets the grid columns.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            // Each read builds a new wrapper around the same _gridColumns, so callers share the
            // contents but get a different wrapper instance per call.
            get { return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns); }
        }

        /// <summary>
        /// Initializes the grid columns.
        /// </summary>
        private void InitGridColumns()
        {
            // Clearing first lets CopyFromViewData run repeatedly without stacking duplicate
            // columns; five columns follow, and only the SelectedRelativeWorkload column passes
            // false as its last argument.
            _gridColumns.Clear();
            // Columns keyed by string literals are not checked at compile time, unlike the nameof
            // entries, so a renamed item property would leave these keys pointing at nothing.
            _gridColumns.Add(new GridColumnViewModel("Name", typeof(string).FullName, LocalizationService.Localize("ReplaceRealizeRequirementDialog_GridHeader_Name"), true));
            _gridColumns.Add(new GridColumnViewModel("CurrentStateName", typeof(string).FullName, LocalizationService.Localize("ReplaceRealizeRequirementDialog_GridHeader_CurrentStateName"), true));
            _gridColumns.Add(new GridColumnViewModel(nameof(ReplaceReqContainedRequirementViewModel.PlannedWorkload), typeof(long).FullName, LocalizationService.Localize("ReplaceRealizeRequirementDialog_GridHeader_PlannedWorkload"), true));
            _gridColumns.Add(new GridColumnViewModel(nameof(ReplaceReqContainedRequirementViewModel.SelectedRelativeWorkload), typeof(double).FullName, LocalizationService.Localize("ReplaceRealizeRequirementDialog_GridHeader_RelativeWorkload"), false));
            _gridColumns.Add(new GridColumnViewModel("TotalRealizedRelativeWorkload", typeof(double).FullName, LocalizationService.Localize("ReplaceRealizeRequirementDialog_GridHeader_TotalRealizedRelativeWorkload"), true));
        }

        #endregion

        #region Validation and Copy methods

        /// <summary>
        /// Executes the validation
        /// </summary>
        protected override void Validate()
        {
            // Runs every per-property validator in a fixed order on each call; each one currently
            // passes a null error for its property name.
            ValidateActivityName();
            ValidateRequirementName();
            ValidateActivityId();
            ValidateRequirementId();
            ValidateContainedRequirements();
            ValidateSubElementsSortCriteria();
            ValidateDefaultWorkingTimePerDay();
            ValidateRequirementPlannedWorkload();
            ValidateRequirementRelativeWorkload();
            ValidateRequirementRealizedWorkload();
            ValidateExistingRealizedRequirements();
            ValidateActivityDialogInitialAssignedActivityRealizeRequirements();
            ValidateActivityDialogCurrentAssignedActivityRealizeRequirements();
        }

        /// <summary>
        /// Records a null validation error under ActivityName; any future check would assign
        /// validationError before this call.
        /// </summary>
        private void ValidateActivityName()
        {
            string validationError = null;
            SetValidationError("ActivityName", validationError);
        }

        /// <summary>
        /// Records a null validation error under RequirementName.
        /// </summary>
        private void ValidateRequirementName()
        {
            string validationError = null;
            SetValidationError("RequirementName", validationError);
        }

        /// <summary>
        /// Records a null validation error under ActivityId.
        /// </summary>
        private void ValidateActivityId()
        {
            string validationError = null;
            SetValidationError("ActivityId", validationError);
        }

        /// <summary>
        /// Records a null validation error under RequirementId.
        /// </summary>
        private void ValidateRequirementId()
        {
            string validationError = null;
            SetValidationError("RequirementId", validationError);
        }

        /// <summary>
        /// Executes the validation for class 'ReqContainedRequirement'
        /// </summary>
        private void ValidateContainedRequirements()
        {
            // Covers the whole collection under one property name; individual items are reached
            // through GetChildren.
            string validationError = null;
            SetValidationError("ContainedRequirements", validationError);
        }

        /// <summary>
        /// Appends every contained and every existing realized item after the base children, so
        /// framework walks over child view models reach both lists.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_containedRequirements.Cast<ViewModel>());
            children.AddRange(_existingRealizedRequirements.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child by the property name it belongs to; a child of the wrong type for a known
        /// name throws InvalidCastException at the cast.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ContainedRequirements")
            {
                _containedRequirements.Add((ReplaceReqContainedRequirementViewModel)childViewModel);
            }
            else if (propertyName == "ExistingRealizedRequirements")
            {
                _existingRealizedRequirements.Add((ReplaceReqDialogRealizedRequirementViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for all three branches, including children handled by the base class, so every
            // added child ends up with this model as parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Order matters: scalars first, each setter running Validate; then both collections; then
        /// the columns; and the workload update last, because it looks up items in
        /// ExistingRealizedRequirements and walks ContainedRequirements, which must already be
        /// filled.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ReplaceActivityRealizedRequirementDialogData data = (ReplaceActivityRealizedRequirementDialogData)viewData;
            DefaultWorkingTimePerDay = data.DefaultWorkingTimePerDay;
            ActivityId = data.ActivityId;
            ActivityName = data.ActivityName;
            RequirementId = data.RequirementId;
            RequirementName = data.RequirementName;
            RequirementPlannedWorkload = data.RequirementPlannedWorkload;
            RequirementRelativeWorkload = data.RequirementRelativeWorkload;
            RequirementRealizedWorkload = data.RequirementRealizedWorkload;
            _containedRequirements.CopyFromViewDataCollection(this, data.ContainedRequirements);
            _existingRealizedRequirements.CopyFromViewDataCollection(this, data.ExistingRealizedRequirements);
            InitGridColumns();
            UpdateRelativeWorkloadsForRequirements();
        }

        /// <summary>
        /// Mirrors CopyFromViewData for scalars and both collections; each collection is rebuilt
        /// from its items' view data, while grid columns are not written back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ReplaceActivityRealizedRequirementDialogData data = (ReplaceActivityRealizedRequirementDialogData)viewData;
            data.DefaultWorkingTimePerDay = DefaultWorkingTimePerDay;
            data.ActivityId = ActivityId;
            data.ActivityName = ActivityName;
            data.RequirementId = RequirementId;
            data.RequirementName = RequirementName;
            data.RequirementPlannedWorkload = RequirementPlannedWorkload;
            data.RequirementRelativeWorkload = RequirementRelativeWorkload;
            data.RequirementRealizedWorkload = RequirementRealizedWorkload;
            data.ContainedRequirements = _containedRequirements.GetViewDataCollection<ReplaceReqContainedRequirementViewData>();
            data.ExistingRealizedRequirements = _existingRealizedRequirements.GetViewDataCollection<ReplaceReqDialogRealizedRequirementViewData>();
        }

        /// <summary>
        /// Yields from zero to three ids, skipping any that are null, in the order EntityId,
        /// ActivityId, RequirementId.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ActivityId != null)
            {
                yield return ActivityId;
            }
            if (RequirementId != null)
            {
                yield return RequirementId;
            }
        }

        /// <summary>
        /// Records a null validation error under SubElementsSortCriteria.
        /// </summary>
        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError("SubElementsSortCriteria", validationError);
        }



        /// <summary>
        /// Records a null validation error under DefaultWorkingTimePerDay.
        /// </summary>
        private void ValidateDefaultWorkingTimePerDay()
        {
            string validationError = null;
            SetValidationError("DefaultWorkingTimePerDay", validationError);
        }

        /// <summary>
        /// Records a null validation error under RequirementPlannedWorkload.
        /// </summary>
        private void ValidateRequirementPlannedWorkload()
        {
            string validationError = null;
            SetValidationError("RequirementPlannedWorkload", validationError);
        }

        /// <summary>
        /// Records a null validation error under RequirementRelativeWorkload.
        /// </summary>
        private void ValidateRequirementRelativeWorkload()
        {
            string validationError = null;
            SetValidationError("RequirementRelativeWorkload", validationError);
        }

        /// <summary>
        /// Records a null validation error under RequirementRealizedWorkload.
        /// </summary>
        private void ValidateRequirementRealizedWorkload()
        {
            string validationError = null;
            SetValidationError("RequirementRealizedWorkload", validationError);
        }

        /// <summary>
        /// Executes the validation for class 'ReplaceReqDialogRealizedRequirementViewModel'
        /// </summary>
        private void ValidateExistingRealizedRequirements()
        {
            // Covers the whole ExistingRealizedRequirements collection under one property name.
            string validationError = null;
            SetValidationError("ExistingRealizedRequirements", validationError);
        }
        #endregion

        #region Logic methods

        /// <summary>
        /// Gets the workload replaced by the selected requirements.
        /// </summary>
        public long ReplacedWorkload
        {
            get
            {
                // An empty top level returns 0 without walking the tree.
                if (_containedRequirements.Count == 0)
                {
                    return 0;
                }
                // Each term is rounded to the nearest long on its own, halves to even, before
                // summing: shares 0.5 on planned workloads 3 and 5 give 1.5 and 2.5, rounded to 2
                // and 2, total 4. NaN or out-of-range products make Convert.ToInt64 throw
                // OverflowException.
                return SelectedRequirements().Sum(req => Convert.ToInt64(req.SelectedRelativeWorkload * req.PlannedWorkload));
            }
        }

        /// <summary>
        /// Maps a requirement's plain Id string to the relative workload the activity dialog
        /// started with; null until InitFromActivityDialog runs.
        /// </summary>
        private Dictionary<string, double> ActivityDialogInitialAssignedActivityRealizeRequirements { get; set; }

        /// <summary>
        /// The activity dialog's live assignment list; together with the dictionary above it
        /// switches the update to the activity-dialog path.
        /// </summary>
        private ReadOnlyObservableCollection<ActivityRealizeReqRshipViewModel> ActivityDialogCurrentAssignedActivityRealizeRequirements { get; set; }

        /// <summary>
        /// Stores both inputs before rerunning the update over the whole tree, so every requirement
        /// is recomputed from the activity dialog's data instead of ExistingRealizedRequirements.
        /// </summary>
        internal void InitFromActivityDialog(Dictionary<string, double> initialAssignedActivityRealizeRequirements, ReadOnlyObservableCollection<ActivityRealizeReqRshipViewModel> currentAssignedActivityRealizeRequirements)
        {
            ActivityDialogInitialAssignedActivityRealizeRequirements = initialAssignedActivityRealizeRequirements;
            ActivityDialogCurrentAssignedActivityRealizeRequirements = currentAssignedActivityRealizeRequirements;
            UpdateRelativeWorkloadsForRequirements();
        }

        internal void UpdateRelativeWorkloadsForRequirement(ReplaceReqContainedRequirementViewModel requirement)
        {
            // Only when both activity-dialog inputs are set does the update use them; if either is
            // null it falls back to ExistingRealizedRequirements.
            if (ActivityDialogInitialAssignedActivityRealizeRequirements != null && ActivityDialogCurrentAssignedActivityRealizeRequirements != null)
            {
                UpdateRelativeWorkloadsForRequirementForActivityDialog(requirement);
                return;
            }

            // Starts from the total realized share and subtracts this activity's share below:
            // total 0.8 with an existing share of 0.3 leaves 0.5 for other activities, and the
            // requirement is preselected with 0.3.
            requirement.TotalRealizedRelativeWorkloadForOtherActivities = requirement.TotalRealizedRelativeWorkload;

            // Matching ignores version, and only the first matching entry is used.
            ReplaceReqDialogRealizedRequirementViewModel existingRealizedRequirement = ExistingRealizedRequirements.FirstOrDefault(req => req.RequirementId.EqualsIgnoreVersion(requirement.EntityId));
            if (existingRealizedRequirement == null)
            {
                // Not yet realized by this activity: deselected, with both workload shares set to
                // 0.
                UpdateRequirementRelativeWorkload(requirement, false, 0);
                return;
            }

            requirement.TotalRealizedRelativeWorkloadForOtherActivities -= existingRealizedRequirement.RelativeWorkload;
            UpdateRequirementRelativeWorkload(requirement, true, existingRealizedRequirement.RelativeWorkload);
        }

        internal void UpdateRelativeWorkloadsForRequirementForActivityDialog(ReplaceReqContainedRequirementViewModel requirement)
        {
            double existingRelativeWorkload;
            // Here the initial share is taken out of TotalRealizedRelativeWorkload itself: total
            // 0.9 with an initial 0.4 becomes 0.5, which is also the share for other activities.
            if (ActivityDialogInitialAssignedActivityRealizeRequirements.TryGetValue(requirement.EntityId.Id, out existingRelativeWorkload))
            {
                requirement.TotalRealizedRelativeWorkload -= existingRelativeWorkload;
            }

            requirement.TotalRealizedRelativeWorkloadForOtherActivities = requirement.TotalRealizedRelativeWorkload;

            // Compares the relationship's requirement id, ignoring version; if the current
            // assignment holds 0.6, the requirement is preselected with 0.6.
            ActivityRealizeReqRshipViewModel currentAssignedRequirement = ActivityDialogCurrentAssignedActivityRealizeRequirements.FirstOrDefault(rship => rship.Requirement.EntityId.EqualsIgnoreVersion(requirement.EntityId));
            if (currentAssignedRequirement == null)
            {
                // No current assignment: deselected, with both workload shares set to 0.
                UpdateRequirementRelativeWorkload(requirement, false, 0);
                return;
            }

            UpdateRequirementRelativeWorkload(requirement, true, currentAssignedRequirement.RelativeWorkload);
        }

        /// <summary>
        /// Sets the selection flag and both workload shares to the same value, then lets the item
        /// recompute its total; IsSelectedRequirement and SelectedRelativeWorkload are among the
        /// names observed in the constructor.
        /// </summary>
        private void UpdateRequirementRelativeWorkload(ReplaceReqContainedRequirementViewModel requirement, bool isSelected, double relativeWorkload)
        {
            requirement.IsSelectedRequirement = isSelected;
            requirement.RelativeWorkload = relativeWorkload;
            requirement.SelectedRelativeWorkload = relativeWorkload;
            requirement.UpdateTotalRealizedWorkload();
        }

        /// <summary>
        /// Updates the relative workloads, requirements in 'ContainedRequirements' are used
        /// </summary>
        private void UpdateRelativeWorkloadsForRequirements()
        {
            // Entry point over the top-level requirements; recursion reaches the nested ones.
            UpdateRelativeWorkloadsForRequirements(ContainedRequirements);
        }

        private void UpdateRelativeWorkloadsForRequirements(IEnumerable<ReplaceReqContainedRequirementViewModel> requirements)
        {
            // Depth-first walk; an item with a null EntityId is skipped together with its whole
            // subtree.
            foreach (ReplaceReqContainedRequirementViewModel requirement in requirements)
            {
                if (requirement.EntityId != null)
                {
                    UpdateRelativeWorkloadsForRequirement(requirement);
                    UpdateRelativeWorkloadsForRequirements(requirement.ContainedRequirements);
                }
            }
        }

        /// <summary>
        /// Returns a list of all requirements that are selected for replacement regardless of their position in the tree structure
        /// </summary>
        public IList<ReplaceReqContainedRequirementViewModel> SelectedRequirements()
        {
            // Collects in depth-first preorder, so a parent precedes its descendants.
            List<ReplaceReqContainedRequirementViewModel> selectedRequirements = new List<ReplaceReqContainedRequirementViewModel>();
            AddSelectedRequirements(ContainedRequirements, selectedRequirements);
            return selectedRequirements;
        }

        private void AddSelectedRequirements(IEnumerable<ReplaceReqContainedRequirementViewModel> requirements, List<ReplaceReqContainedRequirementViewModel> selectedRequirements)
        {
            foreach (ReplaceReqContainedRequirementViewModel containedRequirement in requirements)
            {
                if (containedRequirement.EntityId != null)
                {
                    // Deduplicates by EntityId ignoring version, so a requirement appearing at
                    // several tree positions is counted once in ReplacedWorkload; the first
                    // occurrence in preorder wins.
                    if (containedRequirement.IsSelectedRequirement && !selectedRequirements.Any(selected => selected.EntityId.EqualsIgnoreVersion(containedRequirement.EntityId)))
                    {
                        selectedRequirements.Add(containedRequirement);
                    }
                    // Descends even when this item is not selected, so selected descendants of
                    // unselected parents are still found.
                    AddSelectedRequirements(containedRequirement.ContainedRequirements, selectedRequirements);
                }
            }
        }

        #endregion

        #region Added Validation (when designer run again)

        /// <summary>
        /// Executes the validation for property 'ActivityDialogInitialAssignedActivityRealizeRequirements'
        /// </summary>
        private void ValidateActivityDialogInitialAssignedActivityRealizeRequirements()
        {
            // Records a null validation error under this property name, run from Validate like the
            // others.
            string validationError = null;
            SetValidationError("ActivityDialogInitialAssignedActivityRealizeRequirements", validationError);
        }

        /// <summary>
        /// Executes the validation for property 'ActivityDialogCurrentAssignedActivityRealizeRequirements'
        /// </summary>
        private void ValidateActivityDialogCurrentAssignedActivityRealizeRequirements()
        {
            // Records a null validation error under this property name; it is the last validator
            // Validate runs.
            string validationError = null;
            SetValidationError("ActivityDialogCurrentAssignedActivityRealizeRequirements", validationError);
        }

        #endregion
    }
}
