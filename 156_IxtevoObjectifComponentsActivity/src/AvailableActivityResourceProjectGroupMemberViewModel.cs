/*
 * Holds the editable state of one available-resource entry for a project group: the group's entity
 * id and an available working time per day. CopyFromViewData loads both values from the paired
 * view data through their property setters. Each setter calls Validate before it raises its change
 * notification. CopyToViewData writes back ProjectGroupId. GetObservedEntityIds lists the project
 * group's id as well as the model's own.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(AvailableActivityResourceProjectGroupMemberViewData))]
    public class AvailableActivityResourceProjectGroupMemberViewModel : ValidatingViewModel
    {
        #region ProjectGroupId

        /// <summary>
        /// Held as a reference; the setter compares ids with EqualsIgnoreVersion instead of
        /// reference equality.
        /// </summary>
        private EntityId _projectGroupId;
        public EntityId ProjectGroupId
        {
            get { return _projectGroupId; }
            set
            {
                // The previous value is kept so the setter can decide afterwards whether the
                // change is worth announcing.
                var oldValue = _projectGroupId;
                _projectGroupId = value;

                // Validate runs on every assignment, even when the new id matches the old one and
                // no event follows.
                Validate();
                // Null to an id fires the event. For an old id, the event fires only when
                // EqualsIgnoreVersion reports a difference. So replacing id X with a copy of X
                // that has a newer version updates the field silently.
                if((oldValue == null && _projectGroupId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectGroupId)))
                {
                    FirePropertyChanged(nameof(ProjectGroupId));
                }
            }
        }

        #endregion ProjectGroupId

        protected override void Validate()
        {
            ValidateProjectGroupId();
            ValidateAvailableWorkingTimePerDay();
        }

        /// <summary>
        /// Passes a null error for ProjectGroupId, so this property carries no error message of its
        /// own.
        /// </summary>
        private void ValidateProjectGroupId()
        {
            string validationError = null;
            SetValidationError(nameof(ProjectGroupId), validationError);
        }


        #region ViewData handling

        /// <summary>
        /// Both values go through their setters, so loading runs validation and can raise change
        /// events for either property.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (AvailableActivityResourceProjectGroupMemberViewData) viewData;
            this.ProjectGroupId = localViewData.ProjectGroupId;
            AvailableWorkingTimePerDay = localViewData.AvailableWorkingTimePerDay;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (AvailableActivityResourceProjectGroupMemberViewData) viewData;
            localViewData.ProjectGroupId = this.ProjectGroupId;
        }

        #endregion

        /// <summary>
        /// Yields the model's own EntityId first, then the project group id, and skips either one
        /// when null. Changes to the group entity are therefore observed too.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (ProjectGroupId != null)
                yield return ProjectGroupId;
        }

        private void ValidateAvailableWorkingTimePerDay()
        {
            string validationError = null;
            SetValidationError(nameof(AvailableWorkingTimePerDay), validationError);
        }

        #region AvailableWorkingTimePerDay

        private long _availableWorkingTimePerDay;
        public long AvailableWorkingTimePerDay
        {
            get { return _availableWorkingTimePerDay; }
            set
            {
                // Plain numeric comparison: assigning the same number again does nothing, not even
                // validation.
                if(_availableWorkingTimePerDay != value)
                {
                    var oldValue = _availableWorkingTimePerDay;
                    _availableWorkingTimePerDay = value;

                    Validate();
                    FirePropertyChanged(nameof(AvailableWorkingTimePerDay));
                }
            }
        }


        #endregion AvailableWorkingTimePerDay

    }
}
