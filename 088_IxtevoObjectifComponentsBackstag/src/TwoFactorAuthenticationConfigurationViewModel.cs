/*
 * Holds the two-factor authentication settings for one account view: whether two-factor
 * authentication is used, configured or obligatory, the current and temporary secrets, the
 * temporary secret's expiry, IsActivationEnabled, and a nested ConfigurationSecret view model. The
 * first six properties are filled from TwoFactorAuthenticationConfigurationViewData by
 * CopyFromViewData, and each of their setters revalidates the whole model and notifies on change.
 * IsActivationEnabled and ConfigurationSecret are set only from outside this class; they notify on
 * change without running Validate and take part in neither copy method. CopyToViewData writes five
 * values back, so IsTwoFactorAuthenticationObligatory flows only inward.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel responsible for storing the data of the two factor authentication configuration.
    /// </summary>
    [ViewModel(typeof(TwoFactorAuthenticationConfigurationViewData))]
    public class TwoFactorAuthenticationConfigurationViewModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Defaults until assigned: false for the flags, null for both secrets, the expiry and
        /// ConfigurationSecret.
        /// </summary>
        private bool _useTwoFactorAuthentication;
        private bool _isTwoFactorAuthenticationConfigured;
        private byte[] _twoFactorAuthenticationSecret;
        private byte[] _temporaryTwoFactorAuthenticationSecret;
        private DateTime? _temporaryTwoFactorAuthenticationSecretExpirationDateTime;
        private bool _isTwoFactorAuthenticationObligatory;
        private bool _isActivationEnabled;
        /// <summary>
        /// Only the reference is stored and announced here; the nested model's contents are never
        /// copied or validated by this class.
        /// </summary>
        private TwoFactorAuthenticationConfigurationSecretRequestViewModel _configurationSecret;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets UseTwoFactorAuthentication
        /// </summary>
        public bool UseTwoFactorAuthentication
        {
            get
            {
                return _useTwoFactorAuthentication;
            }
            set
            {
                // Only a real change runs Validate and notifies. Validate runs first, so listeners
                // see the refreshed validation state.
                if (_useTwoFactorAuthentication != value)
                {
                    _ = _useTwoFactorAuthentication;
                    _useTwoFactorAuthentication = value;
                    Validate();
                    FirePropertyChanged("UseTwoFactorAuthentication");
                }
            }
        }

        /// <summary>
        /// Gets or sets IsTwoFactorAuthenticationConfigured
        /// </summary>
        public bool IsTwoFactorAuthenticationConfigured
        {
            get
            {
                return _isTwoFactorAuthenticationConfigured;
            }
            set
            {
                if (_isTwoFactorAuthenticationConfigured != value)
                {
                    _ = _isTwoFactorAuthenticationConfigured;
                    _isTwoFactorAuthenticationConfigured = value;
                    Validate();
                    FirePropertyChanged("IsTwoFactorAuthenticationConfigured");
                }
            }
        }

        /// <summary>
        /// Gets or sets TwoFactorAuthenticationSecret
        /// </summary>
        public byte[] TwoFactorAuthenticationSecret
        {
            get
            {
                return _twoFactorAuthenticationSecret;
            }
            set
            {
                // Arrays compare by reference. A new array holding the same bytes still triggers
                // Validate and a notification, while the same instance with changed bytes does
                // not.
                if (_twoFactorAuthenticationSecret != value)
                {
                    _ = _twoFactorAuthenticationSecret;
                    _twoFactorAuthenticationSecret = value;
                    Validate();
                    FirePropertyChanged("TwoFactorAuthenticationSecret");
                }
            }
        }

        /// <summary>
        /// Gets or sets TemporaryTwoFactorAuthenticationSecret
        /// </summary>
        public byte[] TemporaryTwoFactorAuthenticationSecret
        {
            get
            {
                return _temporaryTwoFactorAuthenticationSecret;
            }
            set
            {
                // Same reference comparison as TwoFactorAuthenticationSecret applies to the
                // temporary secret.
                if (_temporaryTwoFactorAuthenticationSecret != value)
                {
                    _ = _temporaryTwoFactorAuthenticationSecret;
                    _temporaryTwoFactorAuthenticationSecret = value;
                    Validate();
                    FirePropertyChanged("TemporaryTwoFactorAuthenticationSecret");
                }
            }
        }

        /// <summary>
        /// Gets or sets TemporaryTwoFactorAuthenticationSecretExpirationDateTime
        /// </summary>
        public DateTime? TemporaryTwoFactorAuthenticationSecretExpirationDateTime
        {
            get
            {
                return _temporaryTwoFactorAuthenticationSecretExpirationDateTime;
            }
            set
            {
                // Lifted DateTime? comparison: null to a value, or a value to null, notifies. Two
                // values with equal ticks but different Kind count as equal, so the old Kind is
                // kept.
                if (_temporaryTwoFactorAuthenticationSecretExpirationDateTime != value)
                {
                    _ = _temporaryTwoFactorAuthenticationSecretExpirationDateTime;
                    _temporaryTwoFactorAuthenticationSecretExpirationDateTime = value;
                    Validate();
                    FirePropertyChanged("TemporaryTwoFactorAuthenticationSecretExpirationDateTime");
                }
            }
        }

        /// <summary>
        /// Gets or sets IsTwoFactorAuthenticationObligatory
        /// </summary>
        public bool IsTwoFactorAuthenticationObligatory
        {
            get
            {
                return _isTwoFactorAuthenticationObligatory;
            }
            set
            {
                // Unchanged values are ignored; a change validates before it notifies.
                if (_isTwoFactorAuthenticationObligatory != value)
                {
                    _ = _isTwoFactorAuthenticationObligatory;
                    _isTwoFactorAuthenticationObligatory = value;
                    Validate();
                    FirePropertyChanged("IsTwoFactorAuthenticationObligatory");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// See also class summary
        /// </summary>
        public TwoFactorAuthenticationConfigurationViewModel()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates the updatable properties of this ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Runs eight checks, each passing a null error for its property name. The checks for
            // IsActivationEnabled and ConfigurationSecret run only when one of the six validating
            // setters fires, because their own setters do not call Validate.
            ValidateUseTwoFactorAuthentication();
            ValidateIsTwoFactorAuthenticationConfigured();
            ValidateTwoFactorAuthenticationSecret();
            ValidateTemporaryTwoFactorAuthenticationSecret();
            ValidateTemporaryTwoFactorAuthenticationSecretExpirationDateTime();
            ValidateIsTwoFactorAuthenticationObligatory();
            ValidateIsActivationEnabled();
            ValidateConfigurationSecret();
        }

        /// <summary>
        /// Validates UseTwoFactorAuthentication.
        /// </summary>
        private void ValidateUseTwoFactorAuthentication()
        {
            string validationError = null;
            SetValidationError("UseTwoFactorAuthentication", validationError);
        }

        /// <summary>
        /// Validates IsTwoFactorAuthenticationConfigured
        /// </summary>
        private void ValidateIsTwoFactorAuthenticationConfigured()
        {
            string validationError = null;
            SetValidationError("IsTwoFactorAuthenticationConfigured", validationError);
        }

        /// <summary>
        /// Validates the TwoFactorAuthenticationSecret
        /// </summary>
        private void ValidateTwoFactorAuthenticationSecret()
        {
            string validationError = null;
            SetValidationError("TwoFactorAuthenticationSecret", validationError);
        }

        /// <summary>
        /// Validates the TemporaryTwoFactorAuthenticationSecret
        /// </summary>
        private void ValidateTemporaryTwoFactorAuthenticationSecret()
        {
            string validationError = null;
            SetValidationError("TemporaryTwoFactorAuthenticationSecret", validationError);
        }

        /// <summary>
        /// Validates TemporaryTwoFactorAuthenticationSecretExpirationDateTime
        /// </summary>
        private void ValidateTemporaryTwoFactorAuthenticationSecretExpirationDateTime()
        {
            string validationError = null;
            SetValidationError("TemporaryTwoFactorAuthenticationSecretExpirationDateTime", validationError);
        }

        /// <summary>
        /// Validates IsTwoFactorAuthenticationObligatory
        /// </summary>
        private void ValidateIsTwoFactorAuthenticationObligatory()
        {
            string validationError = null;
            SetValidationError("IsTwoFactorAuthenticationObligatory", validationError);
        }

        /// <summary>
        /// Copies data from the ViewData to the ViewModel.
        /// </summary>
        /// <param name="viewData">ViewData to be copied</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException for any other ViewData type. Each assignment goes
            // through its setter, so when IsTwoFactorAuthenticationConfigured is announced, both
            // secrets and the expiry still hold their previous values.
            TwoFactorAuthenticationConfigurationViewData twoFactorAuthenticationConfigurationViewData = (TwoFactorAuthenticationConfigurationViewData)viewData;

            UseTwoFactorAuthentication = twoFactorAuthenticationConfigurationViewData.UseTwoFactorAuthentication;
            IsTwoFactorAuthenticationConfigured = twoFactorAuthenticationConfigurationViewData.IsTwoFactorAuthenticationConfigured;
            TwoFactorAuthenticationSecret = twoFactorAuthenticationConfigurationViewData.TwoFactorAuthenticationSecret;
            TemporaryTwoFactorAuthenticationSecret = twoFactorAuthenticationConfigurationViewData.TemporaryTwoFactorAuthenticationSecret;
            TemporaryTwoFactorAuthenticationSecretExpirationDateTime = twoFactorAuthenticationConfigurationViewData.TemporaryTwoFactorAuthenticationSecretExpirationDateTime;
            IsTwoFactorAuthenticationObligatory = twoFactorAuthenticationConfigurationViewData.IsTwoFactorAuthenticationObligatory;
        }

        /// <summary>
        /// Copies ViewModel data to the ViewData.
        /// </summary>
        /// <param name="viewData">The target viewData</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back five of the six values read in CopyFromViewData. The target's
            // IsTwoFactorAuthenticationObligatory, and anything for activation or the
            // configuration secret, is left untouched.
            TwoFactorAuthenticationConfigurationViewData twoFactorAuthenticationConfigurationViewData = (TwoFactorAuthenticationConfigurationViewData)viewData;
            twoFactorAuthenticationConfigurationViewData.UseTwoFactorAuthentication = UseTwoFactorAuthentication;
            twoFactorAuthenticationConfigurationViewData.IsTwoFactorAuthenticationConfigured = IsTwoFactorAuthenticationConfigured;
            twoFactorAuthenticationConfigurationViewData.TwoFactorAuthenticationSecret = TwoFactorAuthenticationSecret;
            twoFactorAuthenticationConfigurationViewData.TemporaryTwoFactorAuthenticationSecret = TemporaryTwoFactorAuthenticationSecret;
            twoFactorAuthenticationConfigurationViewData.TemporaryTwoFactorAuthenticationSecretExpirationDateTime = TemporaryTwoFactorAuthenticationSecretExpirationDateTime;
        }

        /// <summary>
        /// Gets the observed ids of the ViewModel.
        /// </summary>
        /// <returns>Observed ids</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only the model's own id; ids of the nested ConfigurationSecret model are not
            // reported here.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets IsActivationEnabled
        /// </summary>
        public bool IsActivationEnabled
        {
            get => _isActivationEnabled;
            set
            {
                // An unchanged value returns early. A change only notifies and does not run
                // Validate.
                if (_isActivationEnabled == value)
                {
                    return;
                }
                _isActivationEnabled = value;
                FirePropertyChanged("IsActivationEnabled");
            }
        }

        /// <summary>
        /// Gets or sets ConfigurationSecret
        /// </summary>
        public TwoFactorAuthenticationConfigurationSecretRequestViewModel ConfigurationSecret
        {
            get => _configurationSecret;
            set
            {
                // Assigning the same instance is ignored. A different instance is stored and
                // announced without running Validate.
                if (_configurationSecret == value)
                {
                    return;
                }
                _configurationSecret = value;
                FirePropertyChanged("ConfigurationSecret");
            }
        }

        /// <summary>
        /// Validates IsActivationEnabled
        /// </summary>
        private void ValidateIsActivationEnabled()
        {
            // Passes a null error; it is reached only through Validate, which this property's own
            // setter never calls.
            string validationError = null;
            SetValidationError("IsActivationEnabled", validationError);
        }

        /// <summary>
        /// Validates ConfigurationSecret
        /// </summary>
        private void ValidateConfigurationSecret()
        {
            // Passes a null error for ConfigurationSecret, and runs only when another property
            // triggers Validate.
            string validationError = null;
            SetValidationError("ConfigurationSecret", validationError);
        }
        #endregion
    }
}
