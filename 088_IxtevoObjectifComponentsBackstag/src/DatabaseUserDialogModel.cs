/*
 * Backs a dialog that creates or edits a database user. CopyFromViewData loads a
 * DatabaseUserDialogData into bindable properties, and most of their setters re-run the whole
 * Validate pass before raising change notification. CopyToViewData writes the edited values back.
 * Login carries the main rule set, which depends on the authentication mode and on the sibling
 * users in DatabaseUsersView. Passwords arrive from the view as SecureString values and are
 * checked by PasswordValidationService, whose results come back through the two secure-password
 * error properties. Child view models (Element, password histories and granted employee data
 * authorizations) are attached through AddChild, the collection helpers and CopyFromViewData, and
 * are reported by GetChildren.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Helper;
    using System.Xml.Linq;
    using System;
    using System.Security;

    /// <summary>
    /// Model for DatabaseUserDialogData
    /// </summary>
    [ViewModel(typeof (DatabaseUserDialogData))]
    public class DatabaseUserDialogModel : ValidatingViewModel, IPasswordValidationViewModel
    {
        /// <summary>
        /// Property names handed out through AdditionalIgnoredPropertiesForSettingDirtyFlag. These
        /// are the two error-text properties that password validation updates, so they appear in
        /// that list while typed passwords, login and the other edited fields do not.
        /// </summary>
        private static readonly string[] _additionalIgnoredPropertiesForSettingDirtyFlag =
            {
                "SecurePasswordValidationError",
                "SecureVerificationPasswordValidationError"
            };

        /// <summary>
        /// Only changed through IsNew. No validation rule depends on it; ValidateIsNew always
        /// reports a null error.
        /// </summary>
        private bool _isNew;

        /// <summary>
        /// Written through SecurePassword, except in CopyFromViewData, which resets it to null
        /// directly. That reset runs no validation and raises no notification.
        /// </summary>
        private SecureString _securePassword;

        /// <summary>
        /// Same handling as _securePassword: set through its property and reset to null directly on
        /// load.
        /// </summary>
        private SecureString _secureVerificationPassword;

        /// <summary>
        /// Captured once per CopyFromViewData from the loaded IsWindowsAuthenticationMode. It does
        /// not follow later switches of CurrentAuthentication, so callers can compare the loaded
        /// mode with the current one.
        /// </summary>
        private bool _wasInitiallyWindowsAuthentication;

        /// <summary>
        /// Set if the dialog shall be for creating a new entity
        /// </summary>
        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                // Skips the notification when the value is unchanged, so re-setting the same flag
                // raises no event.
                if (_isNew == value)
                {
                    return;
                }

                _isNew = value;
                FirePropertyChanged(nameof(IsNew));
            }
        }

        /// <summary>
        /// Verification copy of the password as typed in the view. The setter compares references,
        /// so a new SecureString instance with the same characters still counts as a change and
        /// triggers validation.
        /// </summary>
        public SecureString SecureVerificationPassword
        {
            get
            {
                return
                    _secureVerificationPassword;
            }
            set
            {
                if (_secureVerificationPassword == value)
                {
                    return;
                }
                _secureVerificationPassword = value;
                // The model passes itself, as IPasswordValidationViewModel, before raising the
                // change. Anything the service updates is therefore in place when bindings react
                // to SecureVerificationPassword.
                PasswordValidationService.ValidateSecureVerificationPassword(this);
                FirePropertyChanged(nameof(SecureVerificationPassword));
            }
        }

        public SecureString SecurePassword
        {
            get { return _securePassword; }
            set
            {
                // Reference comparison, as for the verification password: any new SecureString
                // instance passes this check.
                if (_securePassword == value)
                {
                    return;
                }

                _securePassword = value;
                // Validation runs before the notification, matching the verification password
                // setter. Only the password check runs here; Validate is not called from this
                // setter.
                PasswordValidationService.ValidateSecurePassword(this);
                FirePropertyChanged(nameof(SecurePassword));
            }
        }

        private AuthenticationKind _currentAuthentication;

        /// <summary>
        /// Selected entry of AuthenticationKinds. Choosing a kind also sets
        /// IsWindowsAuthenticationMode, whose setter re-runs the password check and the full
        /// Validate. For example, switching from SQL Server to Windows turns the login
        /// "DOMAIN\name" from invalid (backslash not allowed) to valid (exactly one inner
        /// backslash).
        /// </summary>
        public AuthenticationKind CurrentAuthentication
        {
            get { return _currentAuthentication; }
            set
            {
                if (_currentAuthentication != value)
                {
                    _currentAuthentication = value;
                    // Runs before CurrentAuthentication's own notification, so listeners of either
                    // property see both values already consistent.
                    IsWindowsAuthenticationMode = _currentAuthentication == AuthenticationKind.WindowsAuthentication;
                    FirePropertyChanged(nameof(CurrentAuthentication));
                }
            }
        }

        /// <summary>
        /// Fixed list of the two selectable authentication kinds, each with localized display text.
        /// It is built once in the constructor and has no setter.
        /// </summary>
        private readonly ObservableCollection<KeyValuePair<AuthenticationKind, string>> _authenticationKinds;

        public ObservableCollection<KeyValuePair<AuthenticationKind, string>> AuthenticationKinds
        {
            get { return _authenticationKinds; }
        }

        #region CollectionPasswordHistories

        /// <summary>
        /// Writable backing list. Outside code sees it only through the read-only PasswordHistories
        /// wrapper, so additions and removals go through CreateItemInPasswordHistories,
        /// RemoveItemFromPasswordHistories, AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<PasswordHistoryViewModel> _passwordHistories =
            new ViewModelCollection<PasswordHistoryViewModel>();

        #endregion CollectionPasswordHistories

        #region CollectionGrantedEmployeeDataAuthorization

        /// <summary>
        /// Writable backing list behind GrantedEmployeeDataAuthorizations, changed only through
        /// this class's create, remove, AddChild and copy paths.
        /// </summary>
        private readonly ViewModelCollection<EmployeeDataAuthorizationViewModel> _grantedEmployeeDataAuthorizations =
            new ViewModelCollection<EmployeeDataAuthorizationViewModel>();

        #endregion CollectionGrantedEmployeeDataAuthorization

        public DatabaseUserDialogModel()
        {
            #region CollectionPasswordHistories

            // The wrapper views the same backing list, so items added to _passwordHistories appear
            // in PasswordHistories without reassigning the property.
            PasswordHistories = new ReadOnlyObservableCollection<PasswordHistoryViewModel>(_passwordHistories);

            #endregion CollectionPasswordHistories

            #region CollectionGrantedEmployeeDataAuthorization

            GrantedEmployeeDataAuthorizations =
                new ReadOnlyObservableCollection<EmployeeDataAuthorizationViewModel>(
                    _grantedEmployeeDataAuthorizations);

            #endregion CollectionGrantedEmployeeDataAuthorization

            // Display texts are looked up through LocalizationService when the model is
            // constructed. The keys are the enum values that CurrentAuthentication can take from
            // this list.
            _authenticationKinds =
                new ObservableCollection<KeyValuePair<AuthenticationKind, string>>
                    {
                        new KeyValuePair<AuthenticationKind, string>(
                            AuthenticationKind.WindowsAuthentication,
                            LocalizationService.Localize("DatabaseCommon_AuthenticationKind_WindowsAuthentication")),
                        new KeyValuePair<AuthenticationKind, string>(
                            AuthenticationKind.SqlServerAuthentication, 
                            LocalizationService.Localize("DatabaseCommon_AuthenticationKind_SqlServerAuthentication"))
                    };

            // Only the granted employee data authorization collection is passed to
            // ObserveChildren; the password history collection is not.
            ObserveChildren(_grantedEmployeeDataAuthorizations);
        }

        #region Properties

        private string _login;

        /// <summary>
        /// Login of the user
        /// </summary>
        public string Login
        {
            get { return _login; }
            set
            {
                // Validate re-runs every property validator, not only ValidateLogin. A change to
                // any one field therefore refreshes all the errors, including the uniqueness check
                // against DatabaseUsersView.
                if (_login != value)
                {
                    _login = value;
                    Validate();
                    FirePropertyChanged("Login");
                }
            }
        }

        private string _fullName;

        /// <summary>
        /// FullName of the user
        /// </summary>
        public string FullName
        {
            get { return _fullName; }
            set
            {
                // Same pattern as Login: a full Validate pass, then a notification, only when the
                // text actually differs.
                if (_fullName != value)
                {
                    _fullName = value;
                    Validate();
                    FirePropertyChanged("FullName");
                }
            }
        }

        private bool _isDisabled;

        /// <summary>
        /// Flag if the user is disabled
        /// </summary>
        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                if (_isDisabled != value)
                {
                    _isDisabled = value;
                    Validate();
                    FirePropertyChanged("IsDisabled");
                }
            }
        }

        private bool _isAdministrator;

        /// <summary>
        /// Flag if the user is administrator
        /// </summary>
        public bool IsAdministrator
        {
            get { return _isAdministrator; }
            set
            {
                if (_isAdministrator != value)
                {
                    _isAdministrator = value;
                    Validate();
                    FirePropertyChanged("IsAdministrator");
                }
            }
        }

        private bool _isWindowsAuthenticationMode;

        /// <summary>
        /// Flag if it is windows authentication
        /// </summary>
        public bool IsWindowsAuthenticationMode
        {
            get { return _isWindowsAuthenticationMode; }
            set
            {
                // Besides the full Validate, this setter re-runs the secure password check,
                // because the password rules in PasswordValidationService can depend on the
                // authentication mode read from this model.
                if (_isWindowsAuthenticationMode != value)
                {
                    _isWindowsAuthenticationMode = value;
                    PasswordValidationService.ValidateSecurePassword(this);
                    Validate();
                    FirePropertyChanged("IsWindowsAuthenticationMode");
                }
            }
        }

        private string _password;

        /// <summary>
        /// Password of the user
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                // Plain-text password loaded from the view data. CopyToViewData does not read this
                // property; it builds the outgoing password from _securePassword.
                if (_password != value)
                {
                    _password = value;
                    Validate();
                    FirePropertyChanged("Password");
                }
            }
        }


        #endregion Properties


        #region Validation

        /// <summary>
        /// Validate all properties
        /// </summary>
        protected override void Validate()
        {
            // The order only affects which validator runs first. Each validator sets the error for
            // its own property name, so no validator overrides another's result.
            ValidateLogin();
            ValidateFullName();
            ValidateIsDisabled();
            ValidateIsAdministrator();
            ValidateIsWindowsAuthenticationMode();
            ValidatePassword();
            ValidateIsCurrentUserEdit();
            ValidateSecureVerificationPassword();
            ValidateSecurePassword();
            ValidateCurrentAuthentication();
            ValidateDatabaseUsersView();
            ValidateIsNew();
            ValidatePhoto();
            ValidateCanLogin();
            ValidateEMail();
            ValidateIsReadOnly();
            ValidateInitials();
            ValidatePhone();
            ValidateMobile();
            ValidateIsNamedUserLicenseAssigned();
            ValidateLicenseManagementView();
            ValidateCountOfLocalNamedUserLicensesOnServer();
            ValidateElement();
            ValidateExportImportRights();
            ValidatePasswordMinimalLength();
            ValidatePasswordHasToContainANumber();
            ValidatePasswordHasToContainASpecialCharacter();
            ValidatePasswordHasToContainASmallAndACapitalLetter();
            ValidatePasswordHasToBeDifferentToPasswordHistory();
            ValidateValidationPeriodOfStoredPasswordHistoryInDays();
            ValidatePasswordHistories();
            ValidateProductExportImportAllRights();
            ValidateGrantedEmployeeDataAuthorizations();
            ValidateSecurePasswordValidationError();
            ValidateSecureVerificationPasswordValidationError();
            ValidateSelectedGrantedEmployeeDataAuthorization();
            ValidateIsEmployeeDataAuthorizationsEnabled();
        }

        private void ValidateLogin()
        {
            string validationError = null;
            // Login is empty
            if (string.IsNullOrEmpty(_login))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_LoginIsEmpty");
            }
            else if (string.IsNullOrEmpty(_login.Trim()))
            {
                // Login cannot only contain spaces
                validationError = LocalizationService.Localize("GenericDialog_Validation_LoginIsEmpty");
            }
            else if (_login?.Length > 255)
            {
                // Length 255 is still accepted; 256 and above fail. The null case was already
                // handled above, so this branch always sees a non-null login.
                validationError = LocalizationService.Localize("DatabaseUserDialog_Validation_LoginIsTooLong");
            }
            else if (IsWindowsAuthenticationMode == false && _login.Contains("\\"))
            {
                // In SQL Server mode any backslash anywhere in the login is rejected, so
                // domain-style names only pass in Windows mode.
                validationError = LocalizationService.Localize("GenericDialog_Validation_LoginIsInvalid");
            }
            else if (DatabaseUsersView != default(DatabaseUsersViewModel) && DatabaseUsersView.DatabaseUsers.Any(
                cur => cur.EntityId.EqualsIgnoreVersion(EntityId) == false && cur.Login.Equals(Login, StringComparison.InvariantCultureIgnoreCase)))
            {
                // Uniqueness is case-insensitive and invariant-culture. Entries whose EntityId
                // matches this model's, ignoring version, are skipped, so the edited user does not
                // collide with its own row. The check is skipped entirely when DatabaseUsersView
                // is not set.
                validationError = LocalizationService.Localize("DatabaseUserDialog_Validation_LoginAlreadyExists");
            }
            else if (IsWindowsAuthenticationMode)
            {
                int firstBackslash = _login.IndexOf('\\');
                int lastBackslash = _login.LastIndexOf('\\');
                // there is no backslash or more than one, the first part is empty or the backslash is at the end of the login
                if (firstBackslash <= 0 || firstBackslash == _login.Length - 1 || firstBackslash != lastBackslash)
                {
                    validationError = LocalizationService.Localize("GenericDialog_Validation_LoginIsInvalid");
                }
            }

            // Exactly one message, or null, is recorded per call: the one from the first matching
            // branch.
            SetValidationError("Login", validationError);
        }

        /// <summary>
        /// Unlike ValidateLogin, this rule does not trim, so a name made only of spaces passes. The
        /// two checks are separate ifs, but a string can never be both empty and longer than 255,
        /// so at most one of them applies.
        /// </summary>
        private void ValidateFullName()
        {
            string validationError = null;
            // FullName is empty
            if (string.IsNullOrEmpty(_fullName))
            {
                validationError = LocalizationService.Localize("DatabaseUserDialog_Validation_FullNameIsEmpty");
            }

            if (_fullName?.Length > 255)
            {
                validationError = LocalizationService.Localize("DatabaseUserDialog_Validation_FullNameIsTooLong");
            }

            SetValidationError("FullName", validationError);
        }

        /// <summary>
        /// Always reports a null error for IsDisabled. The same shape repeats below for the other
        /// properties that have no rule.
        /// </summary>
        private void ValidateIsDisabled()
        {
            string validationError = null;
            SetValidationError("IsDisabled", validationError);
        }

        private void ValidateIsAdministrator()
        {
            string validationError = null;
            SetValidationError("IsAdministrator", validationError);
        }

        private void ValidateIsWindowsAuthenticationMode()
        {
            string validationError = null;
            SetValidationError("IsWindowsAuthenticationMode", validationError);
        }

        private void ValidatePassword()
        {
            string validationError = null;
            SetValidationError("Password", validationError);
        }

        #endregion Validation

        /// <summary>
        /// Copies all properties from a <see cref="DatabaseUserDialogData"/> into this ViewModel
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a different ViewData type is passed. Every
            // assignment below goes through a property setter, so each changed value triggers a
            // Validate pass and a notification, and the final Validate recomputes all errors with
            // everything loaded.
            DatabaseUserDialogData data = (DatabaseUserDialogData)viewData;
            // Login is assigned before the authentication mode, so its first validation may use
            // the previous mode. The final Validate at the end corrects that.
            Login = data.Login;
            FullName = data.FullName;
            IsDisabled = data.IsDisabled;
            IsAdministrator = data.IsAdministrator;
            // This setter's password check still sees the previous _securePassword, because that
            // field is only cleared a few steps later.
            IsWindowsAuthenticationMode = data.IsWindowsAuthenticationMode;
            Password = data.Password;
            IsCurrentUserEdit = data.IsCurrentUserEdit;
            Photo = data.Photo;
            CanLogin = data.CanLogin;
            EMail = data.EMail;
            Initials = data.Initials;
            Phone = data.Phone;
            Mobile = data.Mobile;
            IsNamedUserLicenseAssigned = data.IsNamedUserLicenseAssigned;
            // The license count, the password policy values and IsCurrentUserEdit are read here,
            // but CopyToViewData does not write any of them back.
            CountOfLocalNamedUserLicensesOnServer = data.CountOfLocalNamedUserLicensesOnServer;
            ExportImportRights = data.ExportImportRights;
            PasswordMinimalLength = data.PasswordMinimalLength;
            PasswordHasToContainANumber = data.PasswordHasToContainANumber;
            PasswordHasToContainASpecialCharacter = data.PasswordHasToContainASpecialCharacter;
            PasswordHasToContainASmallAndACapitalLetter = data.PasswordHasToContainASmallAndACapitalLetter;
            PasswordHasToBeDifferentToPasswordHistory = data.PasswordHasToBeDifferentToPasswordHistory;
            ValidationPeriodOfStoredPasswordHistoryInDays = data.ValidationPeriodOfStoredPasswordHistoryInDays;
            // A null Element in the data leaves the property null. Otherwise
            // ViewModelFactory.GetOrCreate supplies the view model, and the Element setter
            // attaches this model as its parent.
            Element = data.Element != default(ElementStateViewData) ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : default(ElementStateViewModel);

            // Both child collections are brought in line with the item lists in the view data,
            // with this model passed as owner.
            _passwordHistories.CopyFromViewDataCollection(
                this,
                data.PasswordHistories);

            _grantedEmployeeDataAuthorizations.CopyFromViewDataCollection(
                this,
                data.GrantedEmployeeDataAuthorizations);

            // The fields are cleared directly, bypassing the setters, so no password validation or
            // notification runs. After a load, CopyToViewData writes an empty password unless a
            // new one has been entered through SecurePassword.
            _securePassword = null;
            _secureVerificationPassword = null;

            // Captured after IsWindowsAuthenticationMode has taken the loaded value.
            _wasInitiallyWindowsAuthentication = IsWindowsAuthenticationMode;
            // The selection is derived from the loaded flag. The setter then sets
            // IsWindowsAuthenticationMode to the value it already has, so that nested setter does
            // nothing.
            CurrentAuthentication = IsWindowsAuthenticationMode
                                        ? AuthenticationKind.WindowsAuthentication
                                        : AuthenticationKind.SqlServerAuthentication;
            // Filled from ExportImportRightsService on every load, not from the view data, and not
            // written back by CopyToViewData.
            ProductExportImportAllRights = ExportImportRightsService.GetProductExportImportRights();

            // Enabled when ProfileCommandFilter reports that the full type name of
            // EmployeeDataAuthorizationViewData is available in the profile. The setter is
            // private, so this is the only place it changes.
            IsEmployeeDataAuthorizationsEnabled = ProfileCommandFilter.IsAvailableInProfile(typeof(EmployeeDataAuthorizationViewData).FullName);
            // Final pass, so that rules depending on several loaded values, such as login versus
            // authentication mode, reflect the complete state.
            Validate();
        }

        /// <summary>
        /// Copies all properties to the passed <see cref="DatabaseUserDialogData"/>
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back only the user's editable fields, the child collections, the
            // authentication mode and the password. Policy values, the license count and
            // IsCurrentUserEdit stay as they were in the data object.
            DatabaseUserDialogData data = (DatabaseUserDialogData)viewData;
            data.Login = Login;
            data.FullName = FullName;
            data.IsDisabled = IsDisabled;
            data.IsAdministrator = IsAdministrator;
            data.Photo = Photo;
            data.CanLogin = CanLogin;
            data.EMail = EMail;
            data.Initials = Initials;
            data.Phone = Phone;
            data.Mobile = Mobile;
            data.IsNamedUserLicenseAssigned = IsNamedUserLicenseAssigned;
            // A missing Element becomes null in the data. Otherwise the child's own view data is
            // requested from it.
            data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;

            data.PasswordHistories = _passwordHistories.GetViewDataCollection<PasswordHistoryViewData>();
            data.GrantedEmployeeDataAuthorizations = _grantedEmployeeDataAuthorizations.GetViewDataCollection<EmployeeDataAuthorizationViewData>();

            data.IsWindowsAuthenticationMode = IsWindowsAuthenticationMode;
            data.CanLogin = CanLogin;

            // Windows authentication always writes an empty password. In SQL Server mode, a null
            // or zero-length SecureString also gives "". Any other value is converted to a plain
            // string by PasswordService, so "" means no new password was entered.
            if (IsWindowsAuthenticationMode)
            {
                data.Password = string.Empty;
            }
            else
            {
                data.Password =
                    _securePassword == null || _securePassword.Length == 0
                    ? string.Empty
                    : PasswordService.ConvertToUnsecureString(_securePassword);
            }

            data.ExportImportRights = ExportImportRights;
        }

        /// <summary>
        /// Returns the EntityId of this ViewModel
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields one id when EntityId is set, and an empty sequence when it is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region AdditionalHandShake

        /// <summary>
        /// Set by the hosting view, not by CopyFromViewData. DatabaseUsersView supplies the sibling
        /// users for the login uniqueness rule, and both views feed IsAdministrativeMode. Assigning
        /// them triggers neither validation nor notification.
        /// </summary>
        public DatabaseUsersViewModel DatabaseUsersView { get; set; }
        public LicenseManagementViewModel LicenseManagementView { get; set; }

        /// <summary>
        /// True when either host view that is set reports administrative mode. It is false when
        /// both are null, and it raises no change notification of its own.
        /// </summary>
        public bool IsAdministrativeMode
        {
            get
            {
                return (DatabaseUsersView != null && DatabaseUsersView.IsAdministrativeMode)
                       || (LicenseManagementView != null && LicenseManagementView.IsAdministrativeMode);
            }
        }

        /// <summary>
        /// Requires administrative mode plus either a free license or one already assigned.
        /// Examples: count 3 and not assigned in admin mode gives true; count 0 and not assigned
        /// gives false; assigned but not in admin mode gives false.
        /// </summary>
        public bool CanAssignNamedUserLicense
        {
            get
            {
                return (CountOfLocalNamedUserLicensesOnServer > 0 || IsNamedUserLicenseAssigned) && IsAdministrativeMode;
            }
        }

        private bool _isCurrentUserEdit;

        /// <summary>
        /// Loaded from the view data and never written back. Its validator always reports a null
        /// error.
        /// </summary>
        public bool IsCurrentUserEdit
        {
            get { return _isCurrentUserEdit; }
            set
            {
                if (_isCurrentUserEdit != value)
                {
                    _isCurrentUserEdit = value;
                    Validate();
                    FirePropertyChanged("IsCurrentUserEdit");
                }
            }
        }

        private void ValidateIsCurrentUserEdit()
        {
            string validationError = null;
            SetValidationError("IsCurrentUserEdit", validationError);
        }

        /// <summary>
        /// Records no error here; results for the secure passwords arrive through the
        /// SecurePasswordValidationError and SecureVerificationPasswordValidationError setters.
        /// </summary>
        private void ValidateSecureVerificationPassword()
        {
            string validationError = null;
        }

        private void ValidateSecurePassword()
        {
            string validationError = null;
        }

        private void ValidateCurrentAuthentication()
        {
            string validationError = null;
            SetValidationError("CurrentAuthentication", validationError);
        }

        private void ValidateDatabaseUsersView()
        {
            string validationError = null;
            SetValidationError("DatabaseUsersView", validationError);
        }

        private void ValidateIsNew()
        {
            string validationError = null;
            SetValidationError("IsNew", validationError);
        }

        private byte[] _photo;

        /// <summary>
        /// Compares array references, so a new array with identical bytes still counts as a change
        /// and triggers a full Validate.
        /// </summary>
        public byte[] Photo
        {
            get { return _photo; }
            set
            {
                if (_photo != value)
                {
                    _photo = value;
                    Validate();
                    FirePropertyChanged("Photo");
                }
            }
        }

        private bool _canLogin;

        public bool CanLogin
        {
            get { return _canLogin; }
            set
            {
                if (_canLogin != value)
                {
                    _canLogin = value;
                    Validate();
                    FirePropertyChanged("CanLogin");
                }
            }
        }

        private void ValidatePhoto()
        {
            string validationError = null;
            SetValidationError("Photo", validationError);
        }

        private void ValidateCanLogin()
        {
            string validationError = null;
            SetValidationError("CanLogin", validationError);
        }

        private string _eMail;

        public string EMail
        {
            get { return _eMail; }
            set
            {
                if (_eMail != value)
                {
                    _eMail = value;
                    Validate();
                    FirePropertyChanged("EMail");
                }
            }
        }

        /// <summary>
        /// An empty or null address is allowed. Any other text must pass EMailHelper.IsValidEmail,
        /// or the localized "must be valid" message is recorded.
        /// </summary>
        private void ValidateEMail()
        {
            string validationError = null;
            if (string.IsNullOrEmpty(_eMail) == false && EMailHelper.IsValidEmail(_eMail) == false)
            {
                validationError = LocalizationService.Localize("UserDialogModel_Validation_EmailMustBeValid");
            }

            SetValidationError("EMail", validationError);
        }

        private bool _isReadOnly;

        /// <summary>
        /// Unlike most setters in this class, this one raises the notification without calling
        /// Validate.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError("IsReadOnly", validationError);
        }

        private string _initials;

        public string Initials
        {
            get { return _initials; }
            set
            {
                if (_initials != value)
                {
                    _initials = value;
                    Validate();
                    FirePropertyChanged("Initials");
                }
            }
        }

        private void ValidateInitials()
        {
            string validationError = null;
            SetValidationError("Initials", validationError);
        }

        private string _phone;

        public string Phone
        {
            get { return _phone; }
            set
            {
                if (_phone != value)
                {
                    _phone = value;
                    Validate();
                    FirePropertyChanged("Phone");
                }
            }
        }

        private string _mobile;

        public string Mobile
        {
            get { return _mobile; }
            set
            {
                if (_mobile != value)
                {
                    _mobile = value;
                    Validate();
                    FirePropertyChanged("Mobile");
                }
            }
        }

        private void ValidatePhone()
        {
            string validationError = null;
            SetValidationError("Phone", validationError);
        }

        private void ValidateMobile()
        {
            string validationError = null;
            SetValidationError("Mobile", validationError);
        }

        private bool _isNamedUserLicenseAssigned;

        public bool IsNamedUserLicenseAssigned
        {
            get { return _isNamedUserLicenseAssigned; }
            set
            {
                if (_isNamedUserLicenseAssigned != value)
                {
                    _isNamedUserLicenseAssigned = value;
                    Validate();
                    FirePropertyChanged("IsNamedUserLicenseAssigned");
                }
            }
        }

        private void ValidateIsNamedUserLicenseAssigned()
        {
            string validationError = null;
            SetValidationError("IsNamedUserLicenseAssigned", validationError);
        }

        private void ValidateLicenseManagementView()
        {
            string validationError = null;
            SetValidationError("LicenseManagementView", validationError);
        }

        private long _countOfLocalNamedUserLicensesOnServer;

        /// <summary>
        /// Number of named user licenses reported by the server. It feeds
        /// CanAssignNamedUserLicense, which has no notification, so bindings to that property are
        /// not refreshed by this setter.
        /// </summary>
        public long CountOfLocalNamedUserLicensesOnServer
        {
            get { return _countOfLocalNamedUserLicensesOnServer; }
            set
            {
                if (_countOfLocalNamedUserLicensesOnServer != value)
                {
                    _countOfLocalNamedUserLicensesOnServer = value;
                    Validate();
                    FirePropertyChanged("CountOfLocalNamedUserLicensesOnServer");
                }
            }
        }

        private void ValidateCountOfLocalNamedUserLicensesOnServer()
        {
            string validationError = null;
            SetValidationError("CountOfLocalNamedUserLicensesOnServer", validationError);
        }

        private ElementStateViewModel _element;

        /// <summary>
        /// Non-null values get this model as their parent before validation and notification.
        /// Setting null only clears the field.
        /// </summary>
        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                if (_element == value)
                {
                    return;
                }

                _element = value;
                if (_element != default(ElementStateViewModel))
                {
                    _element.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged(nameof(Element));
            }
        }

        private void ValidateElement()
        {
            string validationError = null;
            SetValidationError("Element", validationError);
        }

        /// <summary>
        /// Gets a list of child view models.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Order of the returned list: the base children, then the element, then every password
            // history, then every granted authorization.
            List<ViewModel> children = base.GetChildren();
            children.Add(_element);
            children.AddRange(_passwordHistories.Cast<ViewModel>());
            children.AddRange(_grantedEmployeeDataAuthorizations.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Adds a child view model.
        /// </summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">The name of the child ref property.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes a child by property name: password histories are matched by literal text and
            // granted authorizations by nameof, and any other name goes to the base class. Every
            // branch ends by making this model the child's parent. Element is assigned to its
            // field directly, so the Element setter's validation and notification do not run here.
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel) childViewModel;
            }
            else if (propertyName == "PasswordHistories")
            {
                _passwordHistories.Add((PasswordHistoryViewModel)childViewModel);
            }
            else if (propertyName == nameof(GrantedEmployeeDataAuthorizations))
            {
                _grantedEmployeeDataAuthorizations.Add((EmployeeDataAuthorizationViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        private ExportImportRights _exportImportRights;

        public ExportImportRights ExportImportRights
        {
            get { return _exportImportRights; }
            set
            {
                if (_exportImportRights != value)
                {
                    _exportImportRights = value;
                    Validate();
                    FirePropertyChanged("ExportImportRights");
                }
            }
        }

        private void ValidateExportImportRights()
        {
            string validationError = null;
            SetValidationError("ExportImportRights", validationError);
        }

        /// <summary>
        /// Read from ApplicationService on every access and raises no notification, so bindings see
        /// a new value only when they re-read it.
        /// </summary>
        public bool IsActiveDBUserAdmin
        {
            get { return ApplicationService.ActiveDatabaseUser.IsAdministrator; }
        }

        private long _passwordMinimalLength;

        /// <summary>
        /// Loaded from the view data as part of the password policy. Its validator always reports a
        /// null error.
        /// </summary>
        public long PasswordMinimalLength
        {
            get { return _passwordMinimalLength; }
            set
            {
                if (_passwordMinimalLength != value)
                {
                    _passwordMinimalLength = value;
                    Validate();
                    FirePropertyChanged("PasswordMinimalLength");
                }
            }
        }

        private bool _passwordHasToContainANumber;

        public bool PasswordHasToContainANumber
        {
            get { return _passwordHasToContainANumber; }
            set
            {
                if (_passwordHasToContainANumber != value)
                {
                    _passwordHasToContainANumber = value;
                    Validate();
                    FirePropertyChanged("PasswordHasToContainANumber");
                }
            }
        }

        private bool _passwordHasToContainASpecialCharacter;

        public bool PasswordHasToContainASpecialCharacter
        {
            get { return _passwordHasToContainASpecialCharacter; }
            set
            {
                if (_passwordHasToContainASpecialCharacter != value)
                {
                    _passwordHasToContainASpecialCharacter = value;
                    Validate();
                    FirePropertyChanged("PasswordHasToContainASpecialCharacter");
                }
            }
        }

        private bool _passwordHasToContainASmallAndACapitalLetter;

        public bool PasswordHasToContainASmallAndACapitalLetter
        {
            get { return _passwordHasToContainASmallAndACapitalLetter; }
            set
            {
                if (_passwordHasToContainASmallAndACapitalLetter != value)
                {
                    _passwordHasToContainASmallAndACapitalLetter = value;
                    Validate();
                    FirePropertyChanged("PasswordHasToContainASmallAndACapitalLetter");
                }
            }
        }

        private void ValidatePasswordMinimalLength()
        {
            string validationError = null;
            SetValidationError("PasswordMinimalLength", validationError);
        }

        private void ValidatePasswordHasToContainANumber()
        {
            string validationError = null;
            SetValidationError("PasswordHasToContainANumber", validationError);
        }

        private void ValidatePasswordHasToContainASpecialCharacter()
        {
            string validationError = null;
            SetValidationError("PasswordHasToContainASpecialCharacter", validationError);
        }

        private void ValidatePasswordHasToContainASmallAndACapitalLetter()
        {
            string validationError = null;
            SetValidationError("PasswordHasToContainASmallAndACapitalLetter", validationError);
        }

        private bool _passwordHasToBeDifferentToPasswordHistory;

        public bool PasswordHasToBeDifferentToPasswordHistory
        {
            get { return _passwordHasToBeDifferentToPasswordHistory; }
            set
            {
                if (_passwordHasToBeDifferentToPasswordHistory != value)
                {
                    _passwordHasToBeDifferentToPasswordHistory = value;
                    Validate();
                    FirePropertyChanged("PasswordHasToBeDifferentToPasswordHistory");
                }
            }
        }

        private long _validationPeriodOfStoredPasswordHistoryInDays;

        public long ValidationPeriodOfStoredPasswordHistoryInDays
        {
            get { return _validationPeriodOfStoredPasswordHistoryInDays; }
            set
            {
                if (_validationPeriodOfStoredPasswordHistoryInDays != value)
                {
                    _validationPeriodOfStoredPasswordHistoryInDays = value;
                    Validate();
                    FirePropertyChanged("ValidationPeriodOfStoredPasswordHistoryInDays");
                }
            }
        }

        #region CollectionPasswordHistories

        /// <summary>
        /// The collection of PasswordHistories.
        /// </summary>
        public ReadOnlyObservableCollection<PasswordHistoryViewModel> PasswordHistories { get; private set; }

        /// <summary>
        /// Creates an item in 'PasswordHistories' and returns it.
        /// </summary>
        public PasswordHistoryViewModel CreateItemInPasswordHistories(bool localInitialization)
        {
            // With local initialization, a new item is created and initialized with this model's
            // EntityId and this model as parent. Otherwise ViewModelService builds it. Either way
            // it is added with this model passed as owner, and the new item is returned.
            PasswordHistoryViewModel newItem;
            if (localInitialization)
            {
                newItem = new PasswordHistoryViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<PasswordHistoryViewModel>(this);
            }
            _passwordHistories.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Removes the specified PasswordHistories item.
        /// </summary>
        public void RemoveItemFromPasswordHistories(PasswordHistoryViewModel item)
        {
            // Removes through the backing list, so the read-only PasswordHistories view loses the
            // item as well.
            _passwordHistories.Remove(item);
        }

        private void ValidatePasswordHasToBeDifferentToPasswordHistory()
        {
            string validationError = null;
            SetValidationError("PasswordHasToBeDifferentToPasswordHistory", validationError);
        }

        private void ValidateValidationPeriodOfStoredPasswordHistoryInDays()
        {
            string validationError = null;
            SetValidationError("ValidationPeriodOfStoredPasswordHistoryInDays", validationError);
        }

        private void ValidatePasswordHistories()
        {
            string validationError = null;
            SetValidationError("PasswordHistories", validationError);
        }

        #endregion CollectionPasswordHistories

        /// <summary>
        /// Filled from ExportImportRightsService in CopyFromViewData. The setter raises a
        /// notification but runs no validation.
        /// </summary>
        private ExportImportRights _productExportImportAllRights;
        public ExportImportRights ProductExportImportAllRights
        {
            get
            {
                return _productExportImportAllRights;
            }
            set
            {
                if (_productExportImportAllRights == value)
                {
                    return;
                }

                _productExportImportAllRights = value;
                FirePropertyChanged(nameof(ProductExportImportAllRights));
            }
        }

        private void ValidateProductExportImportAllRights()
        {
            string validationError = null;
            SetValidationError("ProductExportImportAllRights", validationError);
        }

        #region CollectionGrantedEmployeeDataAuthorization

        /// <summary>
        /// The collection of GrantedEmployeeDataAuthorization.
        /// </summary>
        public ReadOnlyObservableCollection<EmployeeDataAuthorizationViewModel> GrantedEmployeeDataAuthorizations { get; private set; }

        /// <summary>
        /// Creates an item in 'GrantedEmployeeDataAuthorization' and returns it.
        /// </summary>
        public EmployeeDataAuthorizationViewModel CreateItemInGrantedEmployeeDataAuthorizations(bool localInitialization)
        {
            // Same two creation paths as CreateItemInPasswordHistories, applied to the granted
            // employee data authorization list.
            EmployeeDataAuthorizationViewModel newItem;
            if (localInitialization)
            {
                newItem = new EmployeeDataAuthorizationViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<EmployeeDataAuthorizationViewModel>(this);
            }
            _grantedEmployeeDataAuthorizations.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Removes the specified GrantedEmployeeDataAuthorization item.
        /// </summary>
        public void RemoveItemFromGrantedEmployeeDataAuthorizations(EmployeeDataAuthorizationViewModel item)
        {
            // The item disappears from GrantedEmployeeDataAuthorizations too, since that property
            // wraps this list.
            _grantedEmployeeDataAuthorizations.Remove(item);
        }

        private void ValidateGrantedEmployeeDataAuthorizations()
        {
            string validationError = null;
            SetValidationError("GrantedEmployeeDataAuthorizations", validationError);
        }

        private void ValidateSelectedAvailableDatabaseUser()
        {
            string validationError = null;
            SetValidationError("SelectedAvailableDatabaseUser", validationError);
        }

        #endregion CollectionGrantedEmployeeDataAuthorization

        private EmployeeDataAuthorizationViewModel _selectedGrantedEmployeeDataAuthorization;
        /// <summary>
        /// Current selection in the granted authorizations list. Changing it runs no validation,
        /// and the notification passes a second argument of false, unlike the other setters in this
        /// class.
        /// </summary>
        public EmployeeDataAuthorizationViewModel SelectedGrantedEmployeeDataAuthorization
        {
            get { return _selectedGrantedEmployeeDataAuthorization; }
            set
            {
                if (_selectedGrantedEmployeeDataAuthorization == value)
                {
                    return;
                }
                _selectedGrantedEmployeeDataAuthorization = value;
                FirePropertyChanged(nameof(SelectedGrantedEmployeeDataAuthorization), false);
            }
        }

        /// <summary>
        /// Read-only; reflects the mode at the last load, not the current selection.
        /// </summary>
        public bool WasInitiallyWindowsAuthentication
        {
            get { return _wasInitiallyWindowsAuthentication; }
        }

        private string _securePasswordValidationError;
        /// <summary>
        /// Holds the latest password error text. The setter records the same text as the validation
        /// error under this property's name, then notifies. The name is in the ignored list at the
        /// top of the class.
        /// </summary>
        public string SecurePasswordValidationError
        {
            get
            {
                return _securePasswordValidationError;
            }
            set
            {
                if (_securePasswordValidationError == value)
                {
                    return;
                }

                _securePasswordValidationError = value;
                SetValidationError("SecurePasswordValidationError", value);
                FirePropertyChanged(nameof(SecurePasswordValidationError));
            }
        }

        private string _secureVerificationPasswordValidationError;
        /// <summary>
        /// Counterpart of SecurePasswordValidationError for the verification password. It also
        /// records its text as the validation error under its own name.
        /// </summary>
        public string SecureVerificationPasswordValidationError
        {
            get
            {
                return _secureVerificationPasswordValidationError;
            }
            set
            {
                if (_secureVerificationPasswordValidationError == value)
                {
                    return;
                }

                _secureVerificationPasswordValidationError = value;
                SetValidationError("SecureVerificationPasswordValidationError", value);
                FirePropertyChanged(nameof(SecureVerificationPasswordValidationError));
            }
        }

        /// <summary>
        /// Returns the same static two-name array on every call.
        /// </summary>
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
        {
            get
            {
                return _additionalIgnoredPropertiesForSettingDirtyFlag;
            }
        }

        /// <summary>
        /// Records nothing; the error for this property is set directly by its setter instead.
        /// </summary>
        private void ValidateSecurePasswordValidationError()
        {
            string validationError = null;
        }

        private void ValidateSecureVerificationPasswordValidationError()
        {
            string validationError = null;
        }

        private void ValidateSelectedGrantedEmployeeDataAuthorization()
        {
            string validationError = null;
            SetValidationError("SelectedGrantedEmployeeDataAuthorization", validationError);
        }

        private bool _isEmployeeDataAuthorizationsEnabled;
        /// <summary>
        /// The private setter keeps this flag under the control of CopyFromViewData, which derives
        /// it from the profile filter.
        /// </summary>
        public bool IsEmployeeDataAuthorizationsEnabled
        {
            get { return _isEmployeeDataAuthorizationsEnabled; }
            private set
            {
                if (_isEmployeeDataAuthorizationsEnabled == value)
                {
                    return;
                }

                _isEmployeeDataAuthorizationsEnabled = value;
                FirePropertyChanged(nameof(IsEmployeeDataAuthorizationsEnabled));
            }
        }

        private void ValidateIsEmployeeDataAuthorizationsEnabled()
        {
            string validationError = null;
            SetValidationError("IsEmployeeDataAuthorizationsEnabled", validationError);
        }

        #endregion AdditionalHandShake
    }
}
