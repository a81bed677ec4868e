/*
 * Backs a dialog that assigns resources to an activity. It holds the project's default working
 * time per day, the activity name, a list of preselected resource ids, a read-only flag and a
 * collection of resource rows. Values arrive through CopyFromViewData and leave through
 * CopyToViewData. After loading, rows whose related resource id is in PreSelectedResourceIds are
 * marked selected. InitAvailableActivityResources builds rows from another view model's available
 * resources and can skip those already assigned. Every property setter reruns the whole Validate
 * pass before raising PropertyChanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(AssignActivityResourcesDialogData))]
    public class AssignActivityResourcesDialogModel : ValidatingViewModel
    {
        private long _projectDefaultWorkingTimePerDay;
        /// <summary>
        /// Mutable store behind SelectedActivityResources; rows come from
        /// CreateItemInSelectedActivityResources, AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ActivityDialogActivityResourceViewModel> _selectedActivityResources = new ViewModelCollection<ActivityDialogActivityResourceViewModel>();
        private string _activityName;
        private List<string> _preSelectedResourceIds;
        private bool _isReadOnly;

        public AssignActivityResourcesDialogModel()
        {
            this.SelectedActivityResources = new ReadOnlyObservableCollection<ActivityDialogActivityResourceViewModel>(_selectedActivityResources);
        }

        public long ProjectDefaultWorkingTimePerDay
        {
            get
            {
                return _projectDefaultWorkingTimePerDay;
            }
            set
            {
                // Only a real change proceeds. Validate runs before the notification, so listeners
                // that react to the change see validation results already updated.
                if (_projectDefaultWorkingTimePerDay != value)
                {
                    var previous = _projectDefaultWorkingTimePerDay;
                    _projectDefaultWorkingTimePerDay = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectDefaultWorkingTimePerDay));
                }
            }
        }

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
                    var previous = _activityName;
                    _activityName = value;
                    Validate();
                    FirePropertyChanged(nameof(ActivityName));
                }
            }
        }

        public ReadOnlyObservableCollection<ActivityDialogActivityResourceViewModel> SelectedActivityResources { get; }

        /// <summary>
        /// A true argument builds the row here with this model's EntityId and parent; false
        /// delegates to ViewModelService. Both paths append the row.
        /// </summary>
        public ActivityDialogActivityResourceViewModel CreateItemInSelectedActivityResources(bool localInitialization)
        {
            ActivityDialogActivityResourceViewModel result;
            if (localInitialization)
            {
                result = new ActivityDialogActivityResourceViewModel();
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ActivityDialogActivityResourceViewModel>(this);
            }
            _selectedActivityResources.Add(this, result);

            return result;
        }

        public void RemoveItemFromSelectedActivityResources(ActivityDialogActivityResourceViewModel item)
        {
            _selectedActivityResources.Remove(item);
        }

        /// <summary>
        /// Each call covers all five properties, whichever one changed. Each of the validators
        /// shown passes a null error for its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateProjectDefaultWorkingTimePerDay();
            ValidateActivityName();
            ValidateSelectedActivityResources();
            ValidatePreSelectedResourceIds();
            ValidateIsReadOnly();
        }

        private void ValidateProjectDefaultWorkingTimePerDay()
        {
            string error = null;
            SetValidationError(nameof(ProjectDefaultWorkingTimePerDay), error);
        }

        private void ValidateActivityName()
        {
            string error = null;
            SetValidationError(nameof(ActivityName), error);
        }

        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.AddRange(_selectedActivityResources.Cast<ViewModel>());
			
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SelectedActivityResources):
                    _selectedActivityResources.Add((ActivityDialogActivityResourceViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Order matters: PreSelectedResourceIds and the rows must both be in place before
        /// SetPreSelectedActivityResourcesSelected, which reads them. Each scalar assignment may
        /// also trigger a full Validate pass.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (AssignActivityResourcesDialogData)viewData;
            ProjectDefaultWorkingTimePerDay = data.ProjectDefaultWorkingTimePerDay;
            ActivityName = data.ActivityName;
            PreSelectedResourceIds = data.PreSelectedResourceIds;
            IsReadOnly = data.IsReadOnly;

            _selectedActivityResources.CopyFromViewDataCollection(this, data.SelectedActivityResources);
            this.SetPreSelectedActivityResourcesSelected();
        }

        /// <summary>
        /// A null id list leaves every row untouched. Otherwise each row's first observed id that
        /// differs from its own EntityId is looked up in the list. For example, a row with EntityId
        /// A observing A and R7 gets both flags true when R7's Id is listed, and both false when it
        /// is not.
        /// </summary>
        private void SetPreSelectedActivityResourcesSelected()
        {
            if (this.PreSelectedResourceIds == null)
            {
                return;
            }

            foreach (var activityResource in _selectedActivityResources)
            {
                // The null-conditional operator lets a null row yield a null id, so that row is
                // skipped. A row observing only its own id is skipped the same way.
                EntityId preIdSelectedResource = activityResource?.ObservedEntityIds.FirstOrDefault(id => id != activityResource.EntityId);
                if (preIdSelectedResource != null)
                {
                    // The chained assignment gives both flags the same value. List.Contains
                    // matches strings by exact, case-sensitive equality.
                    activityResource.IsSelected =
                    activityResource.IsMemberOfGroupOrResourceRequestToReplace = this.PreSelectedResourceIds.Contains(preIdSelectedResource.Id);
                }
            }
        }

        /// <summary>
        /// Mirror of CopyFromViewData. The rows are converted back into a new view data collection
        /// rather than passed as view models.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (AssignActivityResourcesDialogData)viewData;
            data.ProjectDefaultWorkingTimePerDay = ProjectDefaultWorkingTimePerDay;
            data.ActivityName = ActivityName;
            data.PreSelectedResourceIds = PreSelectedResourceIds;
            data.IsReadOnly = IsReadOnly;

            data.SelectedActivityResources = _selectedActivityResources.GetViewDataCollection<ActivityDialogActivityResourceViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }

        /// <summary>
        /// Existing rows are kept, so every call appends rows. Each available resource is checked
        /// against the already assigned ActivityResources. Those found are skipped only when
        /// onlyNotAssignedResources is true. For example, with three available and one assigned,
        /// true adds two rows and false adds three.
        /// </summary>
        internal void InitAvailableActivityResources(
            ActivityDialogActivityResourcesViewModel activityResourcesViewModel, 
            bool onlyNotAssignedResources)
        {
            foreach (var availableActivityResource in activityResourcesViewModel.AvailableActivityResources)
            {
                bool isResourceAlreadyAssigned = 
                    ActivityResourceViewModelUtil.IsResourceAssigned(
                        activityResourcesViewModel.ActivityResources, 
                        availableActivityResource);

                if (onlyNotAssignedResources && isResourceAlreadyAssigned)
                {
                    continue;
                }

                // Local initialisation ties the new row to this dialog's EntityId and parent.
                ActivityDialogActivityResourceViewModel newActivityResource = this.CreateItemInSelectedActivityResources(true);
                // The per-day availability becomes the planned time, so the unit set next must be
                // Day for the pair to mean the same amount.
                newActivityResource.PlannedWorkingTime = availableActivityResource.AvailableWorkingTimePerDay;
                newActivityResource.PlannedWorkingTimeUnit = TimeUnit.Day;
                newActivityResource.ProjectGroupId = availableActivityResource.ProjectGroupId;
                newActivityResource.ProjectUserId = availableActivityResource.ProjectUserId;
                newActivityResource.ResourceRequestId = availableActivityResource.ResourceRequestId;
                newActivityResource.ProjectId = availableActivityResource.ProjectId;
                newActivityResource.Name = availableActivityResource.Name;
                newActivityResource.IsPatternResource = availableActivityResource.IsPatternResource;
            }
        }

        private void ValidateSelectedActivityResources()
        {
            string error = null;
            SetValidationError(nameof(SelectedActivityResources), error);
        }

        public List<string> PreSelectedResourceIds
        {
            get
            {
                return _preSelectedResourceIds;
            }
            set
            {
                // Lists are compared by reference. A new list with equal contents still counts as
                // a change, while editing the current list in place raises nothing and reruns no
                // validation.
                if (_preSelectedResourceIds != value)
                {
                    var previous = _preSelectedResourceIds;
                    _preSelectedResourceIds = value;
                    Validate();
                    FirePropertyChanged(nameof(PreSelectedResourceIds));
                }
            }
        }

        private void ValidatePreSelectedResourceIds()
        {
            string error = null;
            SetValidationError(nameof(PreSelectedResourceIds), error);
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly != value)
                {
                    var previous = _isReadOnly;
                    _isReadOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }
    }
}
