/*
 * Carries a calculation's full type name and its heaviness, copied both ways between this model
 * and DashBoardCalculationViewData. Each setter that sees a real change reruns Validate before
 * raising the change notification, and validation records a null error for both properties.
 * SetCalculationHeavinessToMax lets a container ratchet the heaviness up to the largest value
 * seen, which the bundle view model in this document does each time an item joins it.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(DashBoardCalculationViewData))]
    public class DashBoardCalculationViewModel : ValidatingViewModel
    {
        #region Explicit

        #region MEMBERS

        private string _calculationFullTypeName;

        private long _calculationHeaviness;

        #endregion MEMBERS

        #region PROPERTIES

        public string CalculationFullTypeName
        {
            get
            {
                return this._calculationFullTypeName;
            }

            set
            {
                // String comparison is ordinal and null-aware, so assigning the same name again
                // skips both validation and the notification.
                if (this._calculationFullTypeName != value)
                {
                    this._calculationFullTypeName = value;
                    // Validation runs before the notification so listeners reacting to the change
                    // already see the updated error state.
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.CalculationFullTypeName));
                }
            }
        }

        public long CalculationHeaviness
        {
            get
            {
                return this._calculationHeaviness;
            }

            set
            {
                // An unchanged heaviness returns early, so repeated equal assignments cause no
                // validation pass and no notification.
                if (this._calculationHeaviness != value)
                {
                    this._calculationHeaviness = value;
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.CalculationHeaviness));
                }
            }
        }

        #endregion PROPERTIES

        #endregion Explicit

        public DashBoardCalculationViewModel()
        {

        }

        #region VALIDATION

        /// <summary>
        /// Runs both property validators; each passes a null message, so every pass leaves both
        /// properties with no recorded error.
        /// </summary>
        protected override void Validate()
        {
            ValidateCalculationFullTypeName();
            ValidateCalculationHeaviness();
        }

        private void ValidateCalculationFullTypeName()
        {
            string errorMessage = null;

            // Properties Validation
            this.SetValidationError(nameof(this.CalculationFullTypeName), errorMessage);
        }

        private void ValidateCalculationHeaviness()
        {
            string errorMessage = null;

            // Properties Validation
            this.SetValidationError(nameof(this.CalculationHeaviness), errorMessage);
        }

        #endregion VALIDATION

        #region VIEWDATAS

        /// <summary>
        /// Copying through the setters means each property that actually changes triggers its own
        /// validation pass and notification, so a full copy can validate up to twice.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            DashBoardCalculationViewData data = (DashBoardCalculationViewData)viewData;
            this.CalculationFullTypeName = data.CalculationFullTypeName;
            this.CalculationHeaviness = data.CalculationHeaviness;
        }

        /// <summary>
        /// Writes both properties back, so a round trip through the view data keeps the name and
        /// heaviness intact.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            DashBoardCalculationViewData data = (DashBoardCalculationViewData)viewData;
            data.CalculationFullTypeName = this.CalculationFullTypeName;
            data.CalculationHeaviness = this.CalculationHeaviness;
        }

        /// <summary>
        /// Yields nothing until the model has an entity id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }
        #endregion VIEWDATAS

        /// <summary>
        /// Keeps the larger of the argument and the current value, so heaviness never decreases
        /// through this method. For example, current 5 and argument 3 leaves 5 with no
        /// notification, while argument 8 sets 8 and fires the change.
        /// </summary>
        public void SetCalculationHeavinessToMax(long heaviness)
        {
            this.CalculationHeaviness = System.Math.Max(heaviness, this.CalculationHeaviness);
        }
    }
}
