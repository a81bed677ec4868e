namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// ViewModel responsible for storing the data of the two factor authentication reset request result.
    /// </summary>
    [ViewModel(typeof(TwoFactorAuthenticationResetRequestResultData))]
    public class TwoFactorAuthenticationResetRequestResultModel : ValidatingViewModel

    {
        #region Fields

        private TwoFactorAuthenticationResetRequestStatus _status;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets Status
        /// </summary>
        public TwoFactorAuthenticationResetRequestStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                // Setting the same status is a no-op, with no validation and no event.
                if (_status != value)
                {
                    _ = _status;
                    _status = value;
                    Validate();
                    FirePropertyChanged("Status");
                }
            }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// See also class summary
        /// </summary>
        public TwoFactorAuthenticationResetRequestResultModel()
        {
        }


        #endregion

        #region Methods

        /// <summary>
        /// Copies data from the ViewData to the ViewModel.
        /// </summary>
        /// <param name="viewData">ViewData to be copied</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException for any other ViewData type.
            TwoFactorAuthenticationResetRequestResultData twoFactorAuthenticationInformationViewData = (TwoFactorAuthenticationResetRequestResultData)viewData;

            Status = twoFactorAuthenticationInformationViewData.Status;
        }

        /// <summary>
        /// Copies ViewModel data to the ViewData.
        /// </summary>
        /// <param name="viewData">The target viewData</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            TwoFactorAuthenticationResetRequestResultData twoFactorAuthenticationInformationViewData = (TwoFactorAuthenticationResetRequestResultData)viewData;
            twoFactorAuthenticationInformationViewData.Status = Status;
        }

        /// <summary>
        /// Gets the observed ids of the ViewModel.
        /// </summary>
        /// <returns>Observed ids</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing while EntityId is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        /// <summary>
        /// Validates ViewModel properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateStatus();
        }

        /// <summary>
        /// Validates the Status
        /// </summary>
        private void ValidateStatus()
        {
            // No rule is enforced on Status; every value, including the enum default, is accepted.
            string validationError = null;
            SetValidationError("Status", validationError);
        }

        #endregion
    }
}
