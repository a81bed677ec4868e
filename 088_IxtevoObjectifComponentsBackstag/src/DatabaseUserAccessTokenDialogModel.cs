/*
 * Backs the dialog for creating or editing a persistent access token: its name, expiration date
 * and generated secret, exchanged with DatabaseUserAccessTokenDialogData. Loading through
 * CopyFromViewData treats an empty name as a new token, giving it a 30-day expiration and clearing
 * WasTokenCreated. The expiration date can be set directly or through a preset, and both routes go
 * through the ExpirationDateTime setter. That setter replaces past or far-future dates and shows
 * an error box, except for the first change after construction, which InvalidDateOnLoad lets
 * through unchecked. CreateToken fills Token with fresh random data, and an empty name is the only
 * input that fails validation.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary> A model for editing or creating new persistent access tokens. </summary>
    [ViewModel(typeof(DatabaseUserAccessTokenDialogData))]
    public class DatabaseUserAccessTokenDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Starts true and is set false by CopyFromViewData when the loaded name is empty.
        /// </summary>
        private bool _wasTokenCreated = true;

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }

                _isReadOnly = value;
                FirePropertyChanged(nameof(IsReadOnly));
            }
        }

        /// <summary> ExpirationDateTime of AccessToken. </summary>
        public DateTime? ExpirationDateTime
        {
            get { return _expirationDateTime; }
            set
            {
                if (_expirationDateTime != value)
                {
                    DateTime? oldValue = _expirationDateTime;
                    _expirationDateTime = value;


                    // Checks are skipped while InvalidDateOnLoad is still true, so a stored date
                    // from the past can be loaded without an error box.
                    if (_expirationDateTime != null && _expirationDateTime.HasValue && !InvalidDateOnLoad)
                    {
                        // Compares calendar days only: any date from today backwards is replaced
                        // by the current time plus one day.
                        if (_expirationDateTime.Value.Date <= DateTime.Now.Date)
                        {
                            string message = LocalizationManager.Instance.LocalizeString("AccessTokensView_expiration_date_invalid_text");
                            string caption = LocalizationManager.Instance.LocalizeString("AccessTokensView_expiration_date_invalid_caption");
                            // This assignment re-enters the setter with the corrected value, which
                            // passes the checks, clears InvalidDateOnLoad, validates and notifies.
                            // Control then returns here, and the year check below sees the
                            // corrected date.
                            ExpirationDateTime = DateTime.Now.AddDays(1);
                            ViewModelService.ViewService.ShowErrorMessageBox(message, caption);
                        }

                        // A date in year 9600 or later is cleared to null. That re-enters the
                        // setter, which skips the checks because there is no value.
                        if (_expirationDateTime.Value.Year >= 9600)
                        {
                            string message = LocalizationManager.Instance.LocalizeString("AccessTokensView_expiration_date_invalid_text");
                            string caption = LocalizationManager.Instance.LocalizeString("AccessTokensView_expiration_date_out_of_bounds_caption");
                            ExpirationDateTime = null;
                            ViewModelService.ViewService.ShowErrorMessageBox(message, caption);
                        }
                    }

                    // Cleared only when the value actually changes. A null date loaded onto the
                    // initial null leaves the flag set until the next real change.
                    InvalidDateOnLoad = false;

                    Validate();

                    FirePropertyChanged(nameof(ExpirationDateTime));
                }
            }
        }

        /// <summary> Descriptive name of Token. </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Bindings to WasTokenCreated are asked to re-read it whenever the name
                    // changes, although its value is not touched here.
                    FirePropertyChanged(nameof(WasTokenCreated));
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string Token
        {
            get { return _token; }
            set
            {
                if (_token != value)
                {
                    var oldValue = _token;
                    _token = value;
                    Validate();
                    FirePropertyChanged(nameof(Token));
                }
            }
        }

        private void ValidateToken()
        {
            string validationError = null;

            SetValidationError(nameof(Token), validationError);
        }

        /// <summary> Returns token hiding state for View. </summary>
        public bool IsTokenVisible
        {
            // True exactly when no token string is set, meaning it is null or empty.
            get { return string.IsNullOrEmpty(_token); }
        }

        /// <summary> Create Token from Model. </summary>
        public string CreateToken()

        {
            // 52 random bytes encode to a 72-character Base64 string: 17 full three-byte groups
            // give 68 characters, and the last single byte gives four more ending in two padding
            // characters.
            byte[] random = new byte[52];
            // GetNonZeroBytes draws from the platform's cryptographic generator and excludes zero
            // from every byte.
            System.Security.Cryptography.RandomNumberGenerator.Create().GetNonZeroBytes(random);
            string tokenString = Convert.ToBase64String(random);
            // Goes through the Token setter, so validation runs and the change is announced before
            // the string is returned.
            Token = tokenString;
            return tokenString;
        }

        /// <summary> Represents the time unit of the relative expiration date. </summary>
        public ExpirationDatePresets ExpirationDateTimeRelativeIntervalTimeUnitAsEnum
        {
            get { return _expirationDateTimeRelativeIntervalTimeUnit; }
            set
            {
                if (_expirationDateTimeRelativeIntervalTimeUnit != value)
                {
                    _expirationDateTimeRelativeIntervalTimeUnit = value;

                    // Custom keeps the current date so the user can pick one. Every other preset
                    // recomputes the date from the current time.
                    if (_expirationDateTimeRelativeIntervalTimeUnit != ExpirationDatePresets.Custom)
                    {
                        UpdateExpirationDate();
                    }

                    FirePropertyChanged(nameof(ExpirationDateTimeRelativeIntervalTimeUnitAsEnum));
                }
            }
        }

        private bool _isReadOnly;
        private DateTime? _expirationDateTime;
        private string _name;
        private string _token;
        private ExpirationDatePresets _expirationDateTimeRelativeIntervalTimeUnit;
        /// <summary>
        /// Public and initially true; the ExpirationDateTime setter clears it after the first
        /// change it handles.
        /// </summary>
        public bool InvalidDateOnLoad = true;

        /// <summary> Returns whether this token is persistent </summary>
        public bool WasTokenCreated
        {
            get { return _wasTokenCreated; }
            set
            {
                if (value == _wasTokenCreated)
                    return;

                _wasTokenCreated = value;

                Validate();

                FirePropertyChanged(nameof(WasTokenCreated));
            }
        }

        public bool WasTokenCopied;

        protected override void Validate()
        {
            ValidateExpirationDateTime();
            ValidateName();
            ValidateToken();
            ValidateIsReadOnly();
            ValidateExpirationDateTimeRelativeIntervalTimeUnitAsEnum();
            ValidateWasTokenCreated();
        }

        private void ValidateExpirationDateTime()
        {
            string validationError = null;

            SetValidationError(nameof(ExpirationDateTime), validationError);
        }

        private void ValidateName()
        {
            string validationError = null;

            // A null or empty name is the only condition in this model that yields an error, using
            // the localized generic message.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            DatabaseUserAccessTokenDialogData viewDataModel = (DatabaseUserAccessTokenDialogData)viewData;

            // The first real change of the date here is taken without the range checks, because
            // InvalidDateOnLoad is still true.
            ExpirationDateTime = viewDataModel.ExpirationDateTime;
            Name = viewDataModel.Name;
            Token = viewDataModel.Token;

            // An empty name marks a token not yet created. It gets a default expiration of the
            // current time plus 30 days, and WasTokenCreated becomes false.
            if (string.IsNullOrEmpty(Name))
            {
                ExpirationDateTime = DateTime.Now.AddDays(30);
                WasTokenCreated = false;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            DatabaseUserAccessTokenDialogData viewDataModel = (DatabaseUserAccessTokenDialogData)viewData;


            viewDataModel.ExpirationDateTime = ExpirationDateTime;
            viewDataModel.Name = Name;

            // Null tokens are written as an empty string, so the view data never receives null
            // from here.
            if (string.IsNullOrEmpty(Token))
            {
                viewDataModel.Token = "";
            }
            else
            {
                viewDataModel.Token = Token;
            }
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary> Update Model's ExpirationDate, based on the relative interval. </summary>
        private void UpdateExpirationDate()
        {

            // Each preset sets the date relative to the moment of selection, through the
            // ExpirationDateTime setter, so the date checks apply. For example, Sixty yields the
            // current time plus 60 days with the time of day kept. Custom and any unlisted value
            // leave the date unchanged.
            switch (ExpirationDateTimeRelativeIntervalTimeUnitAsEnum)
            {
                case ExpirationDatePresets.Thirty:
                    ExpirationDateTime = DateTime.Now.AddDays(30);
                    return;
                case ExpirationDatePresets.Sixty:
                    ExpirationDateTime = DateTime.Now.AddDays(60);
                    return;
                case ExpirationDatePresets.Ninety:
                    ExpirationDateTime = DateTime.Now.AddDays(90);
                    return;
                case ExpirationDatePresets.OneHundredEighty:
                    ExpirationDateTime = DateTime.Now.AddDays(180);
                    return;
                case ExpirationDatePresets.Year:
                    ExpirationDateTime = DateTime.Now.AddYears(1);
                    return;
                case ExpirationDatePresets.TwoYears:
                    ExpirationDateTime = DateTime.Now.AddYears(2);
                    return;
                default:
                    return;
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;

            SetValidationError(nameof(IsReadOnly), validationError);
        }

        private void ValidateExpirationDateTimeRelativeIntervalTimeUnit()
        {
            string validationError = null;

            SetValidationError("ExpirationDateTimeRelativeIntervalTimeUnit", validationError);
        }

        private void ValidateExpirationDateTimeRelativeIntervalTimeUnitAsEnum()
        {
            string validationError = null;

            SetValidationError(nameof(ExpirationDateTimeRelativeIntervalTimeUnitAsEnum), validationError);
        }

        private void ValidateWasTokenCreated()
        {
            string validationError = null;

            SetValidationError(nameof(WasTokenCreated), validationError);
        }
    }
}
