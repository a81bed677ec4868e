/*
 * Holds two flags for a calculation mode dialog and moves one of them between the model and its
 * ActivityCalculationModeDialogData. CopyFromViewData reads IsFixedWorkload through its setter, so
 * a differing value triggers Validate and a change notification, and CopyToViewData writes it
 * back. SaveDecision lives only in the model: it starts as true and is never copied to or from the
 * view data. Both validators pass a null error for their property.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityCalculationModeDialogData))]
    public class ActivityCalculationModeDialogModel : ValidatingViewModel
    {
        private bool _isFixedWorkload;
        private bool _saveDecision;

        /// <summary>
        /// The field starts false, so assigning true goes through the setter's change check and
        /// raises a notification during construction.
        /// </summary>
        public ActivityCalculationModeDialogModel() 
        {
            // Defaults to "save decision"
            SaveDecision = true;
        }

        /// <summary>
        /// Unlike IsFixedWorkload, this setter does not call Validate; it only stores the value and
        /// notifies when it differs.
        /// </summary>
        public bool SaveDecision
        {
            get => _saveDecision;
            set
            {
                if (_saveDecision != value)
                {
                    var _ = _saveDecision;
                    _saveDecision = value;
                    FirePropertyChanged();
                }
            }
        }

        public bool IsFixedWorkload
        {
            get => _isFixedWorkload;
            set
            {
                if (_isFixedWorkload != value)
                {
                    var _ = _isFixedWorkload;
                    _isFixedWorkload = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        protected override void Validate()
        {
            ValidateIsFixedWorkload();
            ValidateSaveDecision();
        }

        private void ValidateIsFixedWorkload()
        {
            string? validationError = null;
            SetValidationError(nameof(IsFixedWorkload), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other ViewData type is passed in.
            ActivityCalculationModeDialogData activityCalculationModeDialogData = (ActivityCalculationModeDialogData)viewData;
            IsFixedWorkload = activityCalculationModeDialogData.IsFixedWorkload;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var cmtViewData = (ActivityCalculationModeDialogData)viewData;
            cmtViewData.IsFixedWorkload = IsFixedWorkload;
        }

        /// <summary>
        /// Yields the model's own EntityId when it is set, otherwise an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId is { })
            {
                yield return EntityId;
            }
        }

        private void ValidateSaveDecision()
        {
            string? validationError = null;
            SetValidationError(nameof(SaveDecision), validationError);
        }
    }
}
