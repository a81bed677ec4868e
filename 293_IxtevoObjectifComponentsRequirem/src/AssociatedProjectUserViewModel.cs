/*
 * Holds a working time, a requirement id, a project user id and a user full name in a validating
 * view model that is filled from, and written back to, an AssociatedProjectUserViewData.
 * CopyFromViewData assigns each value through its public setter. As a result, loading data re-runs
 * Validate and can raise change notifications. GetObservedEntityIds tells the framework which
 * entity ids this model depends on.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(AssociatedProjectUserViewData))]
    public class AssociatedProjectUserViewModel : ValidatingViewModel
    {
        private long _workingTime;

        public long WorkingTime
        {
            get => _workingTime;
            set
            {
                // Validation and the notification run only when the value actually changes, so
                // assigning the current value does nothing.
                if (_workingTime != value)
                {
                    _workingTime = value;
                    Validate();
                    FirePropertyChanged(nameof(WorkingTime));
                }
            }
        }

        private EntityId _requirementId;
        public EntityId RequirementId
        {
            get => _requirementId;
            set
            {
                // The field is written and Validate runs on every assignment, but the notification
                // depends on the old value. It fires for null to non-null, or when
                // EqualsIgnoreVersion says the old id differs from the new one. Going from null to
                // null raises nothing.
                var oldValue = _requirementId;
                _requirementId = value;
                Validate();
                if ((oldValue == null && _requirementId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
                {
                    FirePropertyChanged(nameof(RequirementId));
                }
            }
        }

        private EntityId _projectUserId;
        public EntityId ProjectUserId
        {
            get => _projectUserId;
            set
            {
                // Follows the same rule as RequirementId: the value is always stored and
                // validated, and a notification is raised only on a version-insensitive change.
                var oldValue = _projectUserId;
                _projectUserId = value;
                Validate();
                if ((oldValue == null && _projectUserId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectUserId)))
                {
                    FirePropertyChanged(nameof(ProjectUserId));
                }
            }
        }

        private string _databaseUserFullName;

        public string DatabaseUserFullName
        {
            get => _databaseUserFullName;
            set
            {
                if (_databaseUserFullName != value)
                {
                    _databaseUserFullName = value;
                    Validate();
                    FirePropertyChanged(nameof(DatabaseUserFullName));
                }
            }
        }

        public AssociatedProjectUserViewModel()
        {
        }

        protected override void Validate()
        {
            // Each per-property check passes its property name and a null message to
            // SetValidationError, in this fixed order.
            ValidateWorkingTime();
            ValidateRequirementId();
            ValidateProjectUserId();
            ValidateDatabaseUserFullName();
        }

        private void ValidateWorkingTime()
        {
            string validationMessage = null;
            SetValidationError(nameof(WorkingTime), validationMessage);
        }

        private void ValidateRequirementId()
        {
            string validationMessage = null;
            SetValidationError(nameof(RequirementId), validationMessage);
        }

        private void ValidateProjectUserId()
        {
            string validationMessage = null;
            SetValidationError(nameof(ProjectUserId), validationMessage);
        }

        private void ValidateDatabaseUserFullName()
        {
            string validationMessage = null;
            SetValidationError(nameof(DatabaseUserFullName), validationMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes any other ViewData
            // type.
            var data = (AssociatedProjectUserViewData)viewData;
            WorkingTime = data.WorkingTime;
            RequirementId = data.RequirementId;
            ProjectUserId = data.ProjectUserId;
            DatabaseUserFullName = data.DatabaseUserFullName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (AssociatedProjectUserViewData)viewData;
            data.WorkingTime = WorkingTime;
            data.RequirementId = RequirementId;
            data.ProjectUserId = ProjectUserId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only the non-null ids, with the model's own EntityId first. When all three
            // are null, the sequence is empty.
            if (EntityId != null)
                yield return EntityId;

            if (RequirementId != null)
                yield return RequirementId;

            if (ProjectUserId != null)
                yield return ProjectUserId;
        }
    }
}
