/*
 * Exposes a temporary two-factor secret and its provisioning URL, both read from
 * TemporaryTwoFactorAuthenticationViewData. The class derives from ViewModel rather than
 * ValidatingViewModel, has no validation, and moves data only from the ViewData into itself. Both
 * setters are internal, so outside this assembly the values can only be read.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel responsible for storing the data of the identity service.
    /// </summary>
    [ViewModel(typeof(TemporaryTwoFactorAuthenticationViewData))]
    public class TemporaryTwoFactorAuthenticationViewModel : ViewModel
    {
        #region Fields

        private byte[] _temporaryTwoFactorAuthenticationSecret;
        private string _temporaryProvisionUrl;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the TemporaryTwoFactorAuthenticationSecret
        /// </summary>
        public byte[] TemporaryTwoFactorAuthenticationSecret
        {
            get
            {
                return _temporaryTwoFactorAuthenticationSecret;
            }
            internal set
            {
                // Arrays compare by reference. A new array with identical bytes still counts as a
                // change and notifies, while the same array instance with altered contents does
                // not.
                if (_temporaryTwoFactorAuthenticationSecret != value)
                {
                    _temporaryTwoFactorAuthenticationSecret = value;
                    FirePropertyChanged("TemporaryTwoFactorAuthenticationSecret");
                }
            }
        }

        /// <summary>
        /// Gets the TemporaryProvisionUrl
        /// </summary>
        public string TemporaryProvisionUrl
        {
            get
            {
                return _temporaryProvisionUrl;
            }
            internal set
            {
                // String comparison is by content, so an equal URL in a new string instance raises
                // no notification.
                if (_temporaryProvisionUrl != value)
                {
                    _temporaryProvisionUrl = value;
                    FirePropertyChanged("TemporaryProvisionUrl");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// See also class summary
        /// </summary>
        public TemporaryTwoFactorAuthenticationViewModel()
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
            // Throws InvalidCastException for any other ViewData type. The secret is assigned
            // first, so when the URL change is announced, the secret already holds its new array.
            TemporaryTwoFactorAuthenticationViewData typedViewData = (TemporaryTwoFactorAuthenticationViewData)viewData;
            TemporaryTwoFactorAuthenticationSecret = typedViewData.TemporaryTwoFactorAuthenticationSecret;
            TemporaryProvisionUrl = typedViewData.TemporaryProvisionUrl;
        }

        /// <summary>
        /// Gets the observed ids of the ViewModel.
        /// </summary>
        /// <returns>Observed ids</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only the model's own id, or nothing when it is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
    }
}
