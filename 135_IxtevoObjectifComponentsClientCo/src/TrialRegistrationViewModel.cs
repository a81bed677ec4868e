/*
 * Backs a trial registration form with a name, an email, two consent flags and a password held as
 * a SecureString. The string and flag setters skip unchanged values; otherwise they store the
 * value, run every check and then raise a change notification. Only Name and Email can produce
 * errors, and the password, terms and newsletter checks always pass null. Name, email and both
 * flags are copied to and from TrialRegistrationViewData; the password is not. The email check
 * converts the domain to ASCII before matching a format pattern.
 */
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels
{
    [ViewModel(typeof(TrialRegistrationViewData))]
    public class TrialRegistrationViewModel : ValidatingViewModel
    {
        private string _name;
        private string _email;
        private bool _acceptTermsAndConditions;
        private bool _subscribeToNewsletter;
        /// <summary>
        /// Written by DomainMapper when GetAscii fails, and cleared and read by IsValidEmail around
        /// its Regex.Replace call.
        /// </summary>
        private bool _invalidEmail;
        private SecureString _securePassword;
        const int _passwordMinLength = 6;

        public TrialRegistrationViewModel() { }

        public string Name
        {
            get { return _name; }
            set
            {
                // Equal values return early. A new value is validated before the notification, so
                // listeners see current errors.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    Validate();
                    FirePropertyChanged(nameof(Email));
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter has no equality check, runs only
        /// ValidateSecurePassword and raises no change notification.
        /// </summary>
        public SecureString SecurePassword
        {
            get { return _securePassword; }
            set
            {
                _securePassword = value;
                ValidateSecurePassword();
            }
        }

        public bool AcceptTermsAndConditions
        {
            get { return _acceptTermsAndConditions; }
            set
            {
                if (_acceptTermsAndConditions != value)
                {
                    _acceptTermsAndConditions = value;
                    Validate();
                    FirePropertyChanged(nameof(AcceptTermsAndConditions));
                }
            }
        }

        /// <summary>
        /// Looked up through LocalizationService on every read, so it follows the current
        /// localization rather than a stored value.
        /// </summary>
        public string TermsAndConditionsUrl => LocalizationService.Localize("RegistrationViewModel_URL_TermsAndConditions");

        public bool SubscribeToNewsletter
        {
            get { return _subscribeToNewsletter; }
            set
            {
                if (_subscribeToNewsletter != value)
                {
                    _subscribeToNewsletter = value;
                    Validate();
                    FirePropertyChanged(nameof(SubscribeToNewsletter));
                }
            }
        }

        /// <summary>
        /// Revalidates all five fields whenever any string or flag property changes.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateEmail();
            ValidateAcceptTermsAndConditions();
            ValidateSubscribeToNewsletter();
            ValidateSecurePassword();
        }

        private void ValidateName()
        {
            string error = null;
            if (_name == null || string.IsNullOrEmpty(_name.Trim()))
            {
                error = LocalizationService.Localize("RegistrationViewModel_Validation_NameMustNotBeNull");
            }

            SetValidationError("Name", error);
        }

        private void ValidateEmail()
        {
            string error = null;
            // The value is trimmed before the empty test, so a whitespace-only email such as "  "
            // gets the must-not-be-null message rather than the must-be-valid one.
            if (_email == null || string.IsNullOrEmpty(_email.Trim()))
            {
                error = LocalizationService.Localize("RegistrationViewModel_Validation_EmailMustNotBeNull");
            }
            else if (!IsValidEmail(_email))
            {
                error = LocalizationService.Localize("RegistrationViewModel_Validation_EmailMustBeValid");
            }

            SetValidationError("Email", error);
        }

        private void ValidateSecurePassword()
        {
            string error = null;
            SetValidationError("SecurePassword", error);
        }

        private void ValidateAcceptTermsAndConditions()
        {
            string error = null;
            SetValidationError("AcceptTermsAndConditions", error);
        }

        private void ValidateSubscribeToNewsletter()
        {
            string error = null;
            SetValidationError("SubscribeToNewsletter", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var registrationViewData = (TrialRegistrationViewData)viewData;
            // Assigning through the setters validates and notifies for each changed value.
            // SecurePassword is not part of the view data, so it keeps whatever was set before.
            Name = registrationViewData.Name;
            Email = registrationViewData.Email;
            AcceptTermsAndConditions = registrationViewData.AcceptTermsAndConditions;
            SubscribeToNewsletter = registrationViewData.SubscribeToNewsletter;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var registrationViewData = (TrialRegistrationViewData)viewData;
            registrationViewData.Name = Name;
            registrationViewData.Email = Email;
            registrationViewData.AcceptTermsAndConditions = AcceptTermsAndConditions;
            registrationViewData.SubscribeToNewsletter = SubscribeToNewsletter;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        public bool IsValidEmail(string emailString)
        {
            _invalidEmail = false;

            if (string.IsNullOrEmpty(emailString))
                return false;

            // Use IdnMapping class to convert Unicode domain names.
            emailString = Regex.Replace(emailString, @"(@)(.+)$", DomainMapper);

            if (_invalidEmail)
                return false;

            // Return true if emailString is in valid e-mail format.
            const string emailRegex = @"^(?("")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$";
            // Case-insensitive format check on the converted string. A quoted or
            // alphanumeric-bounded local part without doubled dots is required, then either a
            // bracketed dotted-number literal or labels ending in a 2 to 17 character suffix.
            return Regex.IsMatch(emailString,
                emailRegex,
                RegexOptions.IgnoreCase);
        }

        private string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            var domainMapper = new IdnMapping();

            // Group 2 holds everything after the '@'. On ArgumentException the flag is set and the
            // original domain text is put back.
            var domainName = match.Groups[2].Value;
            try
            {
                domainName = domainMapper.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                _invalidEmail = true;
            }

            return match.Groups[1].Value + domainName;
        }
    }
}
