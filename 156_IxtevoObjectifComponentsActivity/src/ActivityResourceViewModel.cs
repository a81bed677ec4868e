/*
 * Binds one activity resource assignment. It covers the planned working time and its unit, the
 * project group, the resource request with its date range, the resource pool, the database user,
 * the project user, the time stamp, and a dictionary of extra values. Data enters through
 * CopyFromViewData, which goes through the property setters, and leaves through CopyToViewData.
 * Most setters call Validate, which reruns every per-property check, then raise their own
 * notification and Item[] for the indexer. GetObservedEntityIds yields each non-null id so the
 * entities this resource refers to are observed.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    #region ViewModel for ActivityResourceViewModel

    /// <summary>View model class for ActivityResourceViewModel.</summary>
    /// <seealso cref="Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceViewData"/>
    [ViewModel(typeof(ActivityResourceViewData))]
    public partial class ActivityResourceViewModel
        : ValidatingViewModel
    {
        #region Constructor

        /// <summary>Initializes a new instance of ActivityResourceViewModel.</summary>
        public ActivityResourceViewModel()
        {
        }

        #endregion
        #region Properties

        #region PlannedWorkingTimeUnit

        /// <summary>Gets or sets PlannedWorkingTimeUnit.</summary>
        public TimeUnit PlannedWorkingTimeUnit
        {
            get
            {
                return _plannedWorkingTimeUnit;
            }

            // Raises WorkingDuration before validating. PlannedWorkingTime does the same, and
            // CopyFromViewData raises it once at its end, so anything bound under that name
            // refreshes whenever the unit or the amount changes.
            set
            {
                if (_plannedWorkingTimeUnit != value)
                {
                    var previousPlannedWorkingTimeUnit = _plannedWorkingTimeUnit;
                    _plannedWorkingTimeUnit = value;
                    FirePropertyChanged("WorkingDuration");
                    Validate();
                    FirePropertyChanged(nameof(PlannedWorkingTimeUnit));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Validate calls this first. The error entry is keyed by nameof, so renaming the property
        /// also renames the key.
        /// </summary>
        private void ValidatePlannedWorkingTimeUnit()
        {
            String activityResourcePlannedWorkingTimeUnitErrorDescription = null;

            SetValidationError(nameof(PlannedWorkingTimeUnit), activityResourcePlannedWorkingTimeUnitErrorDescription);
        }

        #endregion

        #region PlannedWorkingTime

        /// <summary>Gets or sets PlannedWorkingTime.</summary>
        public long PlannedWorkingTime
        {
            get
            {
                return _plannedWorkingTime;
            }

            // Only a different long counts as a change. For example, 8 to 8 raises nothing and
            // skips Validate. 8 to 16 raises WorkingDuration, revalidates, then raises
            // PlannedWorkingTime and Item[].
            set
            {
                if (_plannedWorkingTime != value)
                {
                    var previousPlannedWorkingTime = _plannedWorkingTime;
                    _plannedWorkingTime = value;
                    FirePropertyChanged("WorkingDuration");
                    Validate();
                    FirePropertyChanged(nameof(PlannedWorkingTime));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidatePlannedWorkingTime()
        {
            String activityResourcePlannedWorkingTimeErrorDescription = null;

            SetValidationError(nameof(PlannedWorkingTime), activityResourcePlannedWorkingTimeErrorDescription);
        }

        #endregion

        #region ProjectGroupId

        /// <summary>Gets or sets ProjectGroupId.</summary>
        public EntityId ProjectGroupId
        {
            get
            {
                return _projectGroupId;
            }

            // Stores and validates on every assignment. The own notification uses the id change
            // test: null to an id fires, and an id to one equal ignoring version does not. Item[]
            // fires every time.
            set
            {
                var previousProjectGroupId = _projectGroupId;
                _projectGroupId = value;
                Validate();
                if ((previousProjectGroupId == null && _projectGroupId != null) || (previousProjectGroupId != null && !previousProjectGroupId.EqualsIgnoreVersion(_projectGroupId)))
                {
                    FirePropertyChanged(nameof(ProjectGroupId));
                }

                FirePropertyChanged("Item[]");
            }
        }

        private void ValidateProjectGroupId()
        {
            String activityResourceProjectGroupIdErrorDescription = null;

            SetValidationError(nameof(ProjectGroupId), activityResourceProjectGroupIdErrorDescription);
        }

        #endregion

        #region ResourceRequestId

        /// <summary>Gets or sets ResourceRequestId.</summary>
        public EntityId ResourceRequestId
        {
            get
            {
                return _resourceRequestId;
            }

            set
            {
                var previousResourceRequestId = _resourceRequestId;
                _resourceRequestId = value;
                Validate();
                if ((previousResourceRequestId == null && _resourceRequestId != null) || (previousResourceRequestId != null && !previousResourceRequestId.EqualsIgnoreVersion(_resourceRequestId)))
                {
                    FirePropertyChanged(nameof(ResourceRequestId));
                }

                FirePropertyChanged("Item[]");
            }
        }

        private void ValidateResourceRequestId()
        {
            String activityResourceResourceRequestIdErrorDescription = null;

            SetValidationError(nameof(ResourceRequestId), activityResourceResourceRequestIdErrorDescription);
        }

        #endregion

        #region ResourceRequestDateFrom

        /// <summary>Gets or sets ResourceRequestDateFrom.</summary>
        public System.DateTime? ResourceRequestDateFrom
        {
            get
            {
                return _resourceRequestDateFrom;
            }

            set
            {
                // Nullable DateTime comparison treats two nulls as equal and a null against a date
                // as different, so clearing a set date notifies.
                if (_resourceRequestDateFrom != value)
                {
                    var previousResourceRequestDateFrom = _resourceRequestDateFrom;
                    _resourceRequestDateFrom = value;
                    // Validate runs here only when the date actually changes, unlike the id
                    // setters, which validate on every assignment.
                    Validate();
                    FirePropertyChanged(nameof(ResourceRequestDateFrom));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateResourceRequestDateFrom()
        {
            String activityResourceResourceRequestDateFromErrorDescription = null;

            SetValidationError(nameof(ResourceRequestDateFrom), activityResourceResourceRequestDateFromErrorDescription);
        }

        #endregion

        #region ResourceRequestDateTo

        /// <summary>Gets or sets ResourceRequestDateTo.</summary>
        public System.DateTime? ResourceRequestDateTo
        {
            get
            {
                return _resourceRequestDateTo;
            }

            set
            {
                // Compared the same way as ResourceRequestDateFrom. Each bound is set and
                // validated independently of the other.
                if (_resourceRequestDateTo != value)
                {
                    var previousResourceRequestDateTo = _resourceRequestDateTo;
                    _resourceRequestDateTo = value;
                    Validate();
                    FirePropertyChanged(nameof(ResourceRequestDateTo));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateResourceRequestDateTo()
        {
            String activityResourceResourceRequestDateToErrorDescription = null;

            SetValidationError(nameof(ResourceRequestDateTo), activityResourceResourceRequestDateToErrorDescription);
        }

        #endregion

        #region ResourcePoolName

        /// <summary>Gets or sets ResourcePoolName.</summary>
        public string ResourcePoolName
        {
            get
            {
                return _resourcePoolName;
            }

            set
            {
                if (_resourcePoolName != value)
                {
                    var previousResourcePoolName = _resourcePoolName;
                    _resourcePoolName = value;
                    Validate();
                    FirePropertyChanged(nameof(ResourcePoolName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateResourcePoolName()
        {
            String activityResourceResourcePoolNameErrorDescription = null;

            SetValidationError(nameof(ResourcePoolName), activityResourceResourcePoolNameErrorDescription);
        }

        #endregion

        #region ProjectUserId

        /// <summary>Gets ProjectUserId.</summary>
        public EntityId ProjectUserId
        {
            get
            {
                return _projectUserId;
            }

            // This setter is private and skips Validate. Only CopyFromViewData assigns it, and the
            // indexer neither reads nor writes it.
            private set
            {
                var previousProjectUserId = _projectUserId;
                _projectUserId = value;
                if ((previousProjectUserId == null && _projectUserId != null) || (previousProjectUserId != null && !previousProjectUserId.EqualsIgnoreVersion(_projectUserId)))
                {
                    FirePropertyChanged(nameof(ProjectUserId));
                }
            }
        }

        private void ValidateProjectUserId()
        {
            String activityResourceProjectUserIdErrorDescription = null;

            SetValidationError(nameof(ProjectUserId), activityResourceProjectUserIdErrorDescription);
        }

        #endregion

        #endregion
        #region Validate for ActivityResourceViewModel

        /// <summary>Validates this object.</summary>
        protected override void Validate()
        {
            // Runs every check in a fixed order. Each check records its result through
            // SetValidationError under its property's name, so one call refreshes the errors of
            // all listed properties, whichever setter triggered it.
            ValidatePlannedWorkingTimeUnit();
            ValidatePlannedWorkingTime();

            ValidateProjectGroupId();
            ValidateResourceRequestId();
            ValidateResourceRequestDateFrom();
            ValidateResourceRequestDateTo();
            ValidateResourcePoolName();
            ValidateProjectUserId();

            ValidateProjectGroupName();

            ValidateAdditionalValues();
            ValidateResourcePoolId();
            ValidateDatabaseUserId();
            ValidateDatabaseUserFullName();
            ValidateTimeStamp();
        }

        #endregion
        #region Copy from\to view data for ActivityResourceViewModel

        /// <summary>Copies member values from view data.</summary>
        /// <param name="viewData">View data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if other view data is passed.
            var typedViewData = (ActivityResourceViewData)viewData;
            // Assigning through the setters means each changed value validates and notifies.
            // ProjectGroupId, ResourcePoolId, ResourceRequestId and DatabaseUserId run Validate on
            // every assignment, and eight more setters run it when their value changes. One copy
            // therefore runs Validate between four and twelve times.
            PlannedWorkingTimeUnit = typedViewData.PlannedWorkingTimeUnit;
            PlannedWorkingTime = typedViewData.PlannedWorkingTime;
            ProjectGroupId = typedViewData.ProjectGroupId;
            ProjectGroupName = typedViewData.ProjectGroupName;
            ResourcePoolName = typedViewData.ResourcePoolName;
            ResourcePoolId = typedViewData.ResourcePoolId;
            ResourceRequestDateFrom = typedViewData.ResourceRequestDateFrom;
            ResourceRequestDateTo = typedViewData.ResourceRequestDateTo;
            ResourceRequestId = typedViewData.ResourceRequestId;
            DatabaseUserFullName = typedViewData.DatabaseUserFullName;
            DatabaseUserId = typedViewData.DatabaseUserId;
            TimeStamp = typedViewData.TimeStamp;
            ProjectUserId = typedViewData.ProjectUserId; // Read-only.
            // Assigned last, and its setter raises Item[] again when the dictionary reference
            // changes, so indexer bindings see the final dictionary alongside the properties
            // assigned above.
            AdditionalValues = typedViewData.AdditionalValues;
            // Raised unconditionally because the unit and amount setters raise it only on change,
            // and a reload may leave both unchanged.
            FirePropertyChanged("WorkingDuration");
        }

        /// <summary>Copies member values to view data.</summary>
        /// <param name="viewData">View data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes every property back except TimeStamp, which flows only from view data into
            // this model. ProjectUserId is written back, even though its setter here is private.
            var typedViewData = (ActivityResourceViewData)viewData;
            typedViewData.PlannedWorkingTimeUnit = PlannedWorkingTimeUnit;
            typedViewData.PlannedWorkingTime = PlannedWorkingTime;
            typedViewData.ProjectGroupId = ProjectGroupId;
            typedViewData.ProjectGroupName = ProjectGroupName;
            typedViewData.ResourcePoolName = ResourcePoolName;
            typedViewData.ResourcePoolId = ResourcePoolId;
            typedViewData.ResourceRequestDateFrom = ResourceRequestDateFrom;
            typedViewData.ResourceRequestDateTo = ResourceRequestDateTo;
            typedViewData.ResourceRequestId = ResourceRequestId;
            typedViewData.DatabaseUserFullName = DatabaseUserFullName;
            typedViewData.DatabaseUserId = DatabaseUserId;
            typedViewData.ProjectUserId = ProjectUserId;
            typedViewData.AdditionalValues = AdditionalValues;
        }

        #endregion
        #region GetObservedEntityIds for ActivityResourceViewModel

        /// <summary>
        /// Returns entity ids that identify objects that this view model is observing.
        /// This method is one of the driving methods of business data invalidation mechanism of Foundations.
        /// Overriding implementation in derived class should be like:
        /// <c>return base.GetObservedEntityIds().Concat(new[] { MyEntityId }); </c>
        /// </summary>
        /// <returns>Observed entity ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields each non-null id in a fixed order. For example, with only EntityId and
            // ResourcePoolId set, the sequence has two items: EntityId, then ResourcePoolId.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ProjectGroupId != null)
            {
                yield return ProjectGroupId;
            }

            if (ResourceRequestId != null)
            {
                yield return ResourceRequestId;
            }

            if (ProjectUserId != null)
            {
                yield return ProjectUserId;
            }

            if (ResourcePoolId != null)
            {
                yield return ResourcePoolId;
            }

            if (DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }
        }

        #endregion
    }

    #endregion
}
