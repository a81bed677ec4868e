/*
 * Holds the editable database account of a project user in a dialog: login, contact data, photo,
 * authentication kind and password. Values are loaded from and written to
 * ProjectUserDialogDatabaseUserViewData, and most setters store the value, re-run Validate over
 * every property and then raise a change notification. Login validation climbs two parent levels,
 * first to a ProjectUserDialogUserViewModel and then to its ProjectUserDialogModel, to look for
 * duplicate logins, so that parent chain must be in place before any validating setter runs.
 * Passwords typed by the user live in SecureString properties, which PasswordValidationService
 * checks, and they become plain text only when the view data is written back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security;
using System.Security.Principal;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
   [ViewModel(typeof(ProjectUserDialogDatabaseUserViewData))]
   public class ProjectUserDialogDatabaseUserViewModel : ValidatingViewModel, IPasswordValidationViewModel
   {
      /// <summary>
      /// Names of the two password error-text properties, handed to the base class through
      /// AdditionalIgnoredPropertiesForSettingDirtyFlag; they hold error text set through their own
      /// setters rather than account data.
      /// </summary>
      private static readonly string[] _additionalIgnoredPropertiesForSettingDirtyFlag = new[]
      {
         nameof(SecurePasswordValidationError),
         nameof(SecureVerificationPasswordValidationError)
      };

      #region Fields

      private string _login;
      private string _fullName;
      private bool _isDisabled;
      private byte[] _photo;
      private string _eMail;
      private string _initials;
      private string _phone;
      private string _mobile;
      /// <summary>
      /// Authentication mode captured at the end of CopyFromViewData; nothing else writes it, so it
      /// keeps the loaded value while the user switches modes.
      /// </summary>
      private bool _wasInitiallyWindowsAuthentication;
      private bool _isWindowsAuthenticationMode;
      private string _password;

      /// <summary>
      /// Fixed list of both authentication kinds paired with localized display text, built once per
      /// instance; CurrentAuthentication holds the key chosen from it.
      /// </summary>
      private readonly ObservableCollection<KeyValuePair<AuthenticationKind, string>> _authenticationKinds =
         new ObservableCollection<KeyValuePair<AuthenticationKind, string>>
         {
            new KeyValuePair<AuthenticationKind, string>(AuthenticationKind.WindowsAuthentication, LocalizationService.Localize("DatabaseCommon_AuthenticationKind_WindowsAuthentication")),
            new KeyValuePair<AuthenticationKind, string>(AuthenticationKind.SqlServerAuthentication, LocalizationService.Localize("DatabaseCommon_AuthenticationKind_SqlServerAuthentication"))
         };

      private AuthenticationKind _currentAuthentication;
      private bool _isNew;
      /// <summary>
      /// Password as typed, kept as a SecureString; CopyToViewData turns it into a plain string
      /// only in SQL Server mode and only when it is not empty.
      /// </summary>
      private SecureString _securePassword;
      private SecureString _secureVerificationPassword;
      private long _passwordMinimalLength;
      private bool _passwordHasToContainANumber;
      private bool _passwordHasToContainASpecialCharacter;
      private bool _passwordHasToContainASmallAndACapitalLetter;
      /// <summary>
      /// Error texts stored through their setters, which also record them as validation errors
      /// under their own property names.
      /// </summary>
      private string _securePasswordValidationError;
      private string _secureVerificationPasswordValidationError;

      #endregion

      #region Public Properties

      /// <summary>
      /// Pattern shared by most setters here: compare, store, Validate, then notify. Validate runs
      /// every validator, including ValidateLogin with its parent lookups, so changing any of these
      /// properties re-checks the login too. Validation comes before the notification, so listeners
      /// already see the refreshed errors.
      /// </summary>
      public string Login
      {
         get { return _login; }
         set
         {
            if (_login != value)
            {
               _login = value;

               Validate();
               FirePropertyChanged();
            }
         }
      }

      public string FullName
      {
         get { return _fullName; }
         set
         {
            if (_fullName != value)
            {
               _fullName = value;

               Validate();
               FirePropertyChanged();
            }
         }
      }

      public bool IsDisabled
      {
         get { return _isDisabled; }
         set
         {
            if (_isDisabled != value)
            {
               _isDisabled = value;

               Validate();
               FirePropertyChanged();
            }
         }
      }

      /// <summary>
      /// Compared by reference, so a new array with the same bytes still counts as a change and
      /// triggers validation and notification.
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
               FirePropertyChanged();
            }
         }
      }

      public string EMail
      {
         get { return _eMail; }
         set
         {
            if (_eMail != value)
            {
               _eMail = value;

               Validate();
               FirePropertyChanged();
            }
         }
      }

      public string Initials
      {
         get { return _initials; }
         set
         {
            if (_initials != value)
            {
               _initials = value;

               Validate();
               FirePropertyChanged();
            }
         }
      }

      public string Phone
      {
         get { return _phone; }
         set
         {
            if (_phone != value)
            {
               _phone = value;

               Validate();
               FirePropertyChanged();
            }
         }
      }

      public string Mobile
      {
         get { return _mobile; }
         set
         {
            if (_mobile != value)
            {
               _mobile = value;

               Validate();
               FirePropertyChanged();
            }
         }
      }

      /// <summary>
      /// Setting this directly leaves CurrentAuthentication unchanged; only CurrentAuthentication's
      /// setter keeps the two in step.
      /// </summary>
      public bool IsWindowsAuthenticationMode
      {
         get { return _isWindowsAuthenticationMode; }
         set
         {
            if (_isWindowsAuthenticationMode != value)
            {
               _isWindowsAuthenticationMode = value;

               // refresh password validation rules
               PasswordValidationService.ValidateSecurePassword(this);
               Validate(); // this will also revalidate login
               FirePropertyChanged();
            }
         }
      }

      /// <summary>
      /// Holds the value loaded from view data; CopyToViewData writes from SecurePassword instead
      /// and never reads this property.
      /// </summary>
      public string Password
      {
         get { return _password; }
         set
         {
            if (_password != value)
            {
               _password = value;

               Validate();
               FirePropertyChanged();
            }
         }
      }

      #endregion

      #region Public Methods
      public ProjectUserDialogDatabaseUserViewModel()
      {
      }

      #endregion

      #region Validation

      /// <summary>
      /// Runs one validator per property in a fixed order; each one that calls SetValidationError
      /// records an error text, or null when no rule fails, under its property name.
      /// </summary>
      protected override void Validate()
      {
         ValidateLogin();
         ValidateFullName();
         ValidateIsDisabled();
         ValidatePhoto();
         ValidateEMail();
         ValidateInitials();
         ValidatePhone();
         ValidateMobile();
         ValidateIsWindowsAuthenticationMode();
         ValidatePassword();
         ValidateCurrentAuthentication();
         ValidateIsNew();
         ValidateSecurePassword();
         ValidateSecureVerificationPassword();
         ValidatePasswordMinimalLength();
         ValidatePasswordHasToContainANumber();
         ValidatePasswordHasToContainASpecialCharacter();
         ValidatePasswordHasToContainASmallAndACapitalLetter();
         ValidateSecurePasswordValidationError();
         ValidateSecureVerificationPasswordValidationError();
      }

      private void ValidateLogin()
      {
         string validationError = null;

         // Assumes both parent levels exist; neither result is checked for null before it is used.
         var parentUserVm = GetParentViewModel<ProjectUserDialogUserViewModel>();
         var projectUserVm = parentUserVm.GetParentViewModel<ProjectUserDialogModel>();

         // The branches form one chain, so the first matching rule sets the only message. Null and
         // "" are caught here; a whitespace-only login such as "   " is caught by the Trim test
         // that follows.
         if (string.IsNullOrEmpty(_login))
         {
            validationError = LocalizationService.Localize("GenericDialog_Validation_LoginIsEmpty");
         }
         else if (string.IsNullOrEmpty(_login.Trim()))
         {
            validationError = LocalizationService.Localize("GenericDialog_Validation_LoginIsEmpty");
         }
         else if (_login != null && _login.Length > 255)
         {
            // The limit is 255 characters: a 255-character login passes and a 256-character one
            // fails.
            validationError = LocalizationService.Localize("UserDialog_Validation_LoginIsTooLong");
         }
         else if (!IsWindowsAuthenticationMode && _login.Contains("\\")) // in database authentication mode, login shall not contain backslash.
         {
            validationError = LocalizationService.Localize("GenericDialog_Validation_LoginIsInvalid");
         }
         else if (projectUserVm.ProjectUsersView != null &&
                 projectUserVm.ProjectUsersView.ProjectUsers.Any(cur => !cur.EntityId.EqualsIgnoreVersion(projectUserVm.EntityId) &&
                                cur.DatabaseUserLogin.Equals(Login, StringComparison.InvariantCultureIgnoreCase)))
         {
            validationError = LocalizationService.Localize("ProjectUserDialog_Validation_LoginAlreadyExists");
         }
         else if (IsWindowsAuthenticationMode)
         {
            var firstBackslashIndex = _login.IndexOf('\\');
            var lastBackslashIndex = _login.LastIndexOf('\\');
            if (firstBackslashIndex <= 0 || firstBackslashIndex == _login.Length - 1 ||
                firstBackslashIndex != lastBackslashIndex)
            {
               validationError = LocalizationService.Localize("GenericDialog_Validation_LoginIsInvalid");
            }
         }

         SetValidationError(nameof(Login), validationError);
      }

      private void ValidateFullName()
      {
         string validationError = null;

         // Only null or "" fails here; a whitespace-only name passes, unlike Login. The two tests
         // cannot both hold, so the later assignment never hides this message.
         if (string.IsNullOrEmpty(_fullName))
         {
            validationError = LocalizationService.Localize("ProjectUserDialog_Validation_FullNameIsEmpty");
         }

         // 255 characters pass and 256 fail.
         if (_fullName != null && _fullName.Length > 255)
         {
            validationError = LocalizationService.Localize("ProjectUserDialog_Validation_FullNameIsTooLong");
         }

         SetValidationError(nameof(FullName), validationError);
      }

      /// <summary>
      /// No rule applies to this property, so it always records null; the other validators built
      /// this way behave the same.
      /// </summary>
      private void ValidateIsDisabled()
      {
         string validationError = null;

         SetValidationError(nameof(IsDisabled), validationError);
      }

      private void ValidatePhoto()
      {
         string validationError = null;

         SetValidationError(nameof(Photo), validationError);
      }

      private void ValidateEMail()
      {
         string validationError = null;

         // E-mail is optional: null or "" records no error, and any other text must pass
         // EMailHelper.IsValidEmail.
         if (!string.IsNullOrEmpty(_eMail) && !EMailHelper.IsValidEmail(_eMail))
         {
            validationError = LocalizationService.Localize("ProjectUserDialogModel_Validation_EmailMustBeValid");
         }

         SetValidationError(nameof(EMail), validationError);
      }

      private void ValidateInitials()
      {
         string validationError = null;

         SetValidationError(nameof(Initials), validationError);
      }

      private void ValidatePhone()
      {
         string validationError = null;

         SetValidationError(nameof(Phone), validationError);
      }

      private void ValidateMobile()
      {
         string validationError = null;

         SetValidationError(nameof(Mobile), validationError);
      }

      private void ValidateIsWindowsAuthenticationMode()
      {
         string validationError = null;

         SetValidationError(nameof(IsWindowsAuthenticationMode), validationError);
      }

      private void ValidatePassword()
      {
         string validationError = null;

         SetValidationError(nameof(Password), validationError);
      }

      #endregion

      /// <summary>
      /// Loads every field through its setter, so each assignment validates and notifies, and the
      /// parent chain must already be set for ValidateLogin. The checks along the way see a
      /// half-loaded model; for example, Login is validated before IsWindowsAuthenticationMode is
      /// loaded, so the backslash rule may use the previous mode. The Validate call at the end
      /// re-checks everything against the complete state.
      /// </summary>
      protected override void CopyFromViewData(ViewData viewData)
      {
         var databaseUserViewData = (ProjectUserDialogDatabaseUserViewData)viewData;

         Login = databaseUserViewData.Login;
         FullName = databaseUserViewData.FullName;
         IsDisabled = databaseUserViewData.IsDisabled;
         Photo = databaseUserViewData.Photo;
         EMail = databaseUserViewData.EMail;
         Initials = databaseUserViewData.Initials;
         Phone = databaseUserViewData.Phone;
         Mobile = databaseUserViewData.Mobile;
         IsWindowsAuthenticationMode = databaseUserViewData.IsWindowsAuthenticationMode;
         Password = databaseUserViewData.Password;
         PasswordMinimalLength = databaseUserViewData.PasswordMinimalLength;
         PasswordHasToContainANumber = databaseUserViewData.PasswordHasToContainANumber;
         PasswordHasToContainASpecialCharacter = databaseUserViewData.PasswordHasToContainASpecialCharacter;
         PasswordHasToContainASmallAndACapitalLetter = databaseUserViewData.PasswordHasToContainASmallAndACapitalLetter;

         // Cleared through the fields rather than the setters, so no password validation runs for
         // the emptied values; a reload drops anything typed earlier.
         _securePassword = null;
         _secureVerificationPassword = null;

         // Snapshot taken only after the mode has been loaded.
         _wasInitiallyWindowsAuthentication = IsWindowsAuthenticationMode;

         // Derived from the loaded mode. Its setter writes the same value back to
         // IsWindowsAuthenticationMode, which then has nothing to change.
         CurrentAuthentication = IsWindowsAuthenticationMode ?
            AuthenticationKind.WindowsAuthentication :
            AuthenticationKind.SqlServerAuthentication;

         Validate();
      }

      /// <summary>
      /// Writes the account back. The password comes from SecurePassword, not from Password.
      /// Windows mode always writes "", and SQL Server mode writes "" for a null or zero-length
      /// SecureString. Otherwise it writes the plain text produced by
      /// PasswordService.ConvertToUnsecureString.
      /// </summary>
      protected override void CopyToViewData(ViewData viewData)
      {
         var databaseUserViewData = (ProjectUserDialogDatabaseUserViewData)viewData;

          databaseUserViewData.Login = Login;
         databaseUserViewData.FullName = FullName;
         databaseUserViewData.IsDisabled = IsDisabled;
         databaseUserViewData.Photo = Photo;
         databaseUserViewData.EMail = EMail;
         databaseUserViewData.Initials = Initials;
         databaseUserViewData.Phone = Phone;
         databaseUserViewData.Mobile = Mobile;
         databaseUserViewData.IsWindowsAuthenticationMode = IsWindowsAuthenticationMode;

         if (IsWindowsAuthenticationMode)
         {
            databaseUserViewData.Password = string.Empty;
         }
         else
         {
            if (SecurePassword == null || SecurePassword.Length == 0)
            {
               databaseUserViewData.Password = string.Empty;
            }
            else
            {
               databaseUserViewData.Password = PasswordService.ConvertToUnsecureString(SecurePassword);
            }
         }
      }

      /// <summary>
      /// Base validity read without calling PropagateDialogValidation. The parent's
      /// SelfAndChildrenAreValid reads this, so a check made from the parent does not trigger
      /// propagation here.
      /// </summary>
      public bool SelfAndChildrenAreValid
      {
         get
         {
            return base.IsValid;
         }
      }

      /// <summary>
      /// Calls PropagateDialogValidation before reading the base result, so every read of IsValid
      /// has that side effect.
      /// </summary>
      public override bool IsValid
      {
         get
         {
            PropagateDialogValidation();
            return base.IsValid;
         }
      }

      private void ValidateCurrentAuthentication()
      {
         string validationError = null;

         SetValidationError(nameof(CurrentAuthentication), validationError);
      }

      private void ValidateIsNew()
      {
         string validationError = null;

         SetValidationError(nameof(IsNew), validationError);
      }

      /// <summary>
      /// Yields this model's EntityId when it is set, and nothing otherwise.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
      }

      #region Public Properties



      private void ValidateSecurePassword()
      {
         string validationError = null;

      }

      private void ValidateSecureVerificationPassword()
      {
         string validationError = null;

      }

      #endregion

      #region Public Properties

      public ObservableCollection<KeyValuePair<AuthenticationKind, string>> AuthenticationKinds
      {
         get
         {
            return _authenticationKinds;
         }
      }

      public AuthenticationKind CurrentAuthentication
      {
         get
         {
            return _currentAuthentication;
         }
         // Keeps IsWindowsAuthenticationMode in step: WindowsAuthentication sets it true and
         // SqlServerAuthentication sets it false. That setter validates, so Validate runs before
         // this property's own notification.
         set
         {
            if (_currentAuthentication != value)
            {
               _currentAuthentication = value;
               IsWindowsAuthenticationMode = _currentAuthentication == AuthenticationKind.WindowsAuthentication;

               FirePropertyChanged();
            }
         }
      }

      public bool IsNew
      {
         get
         {
            return this._isNew;
         }

         // A change only notifies; unlike most setters here, it does not run Validate.
         set
         {
            if (this._isNew != value)
            {
               this._isNew = value;
               this.FirePropertyChanged();
            }
         }
      }

      public SecureString SecurePassword
      {
         get
         {
            return _securePassword;
         }
         // Uses a reference comparison, so a new SecureString with the same characters still
         // counts as a change and is re-checked. Only PasswordValidationService runs here;
         // Validate is not called.
         set
         {
            if (ReferenceEquals(_securePassword, value))
            {
               return;
            }

            _securePassword = value;

            PasswordValidationService.ValidateSecurePassword(this);

            FirePropertyChanged(nameof(SecureVerificationPassword));
         }
      }

      public SecureString SecureVerificationPassword
      {
         get
         {
            return _secureVerificationPassword;
         }
         // Same reference test as SecurePassword; a change runs only the service's verification
         // check.
         set
         {
            if (ReferenceEquals(_secureVerificationPassword, value))
            {
               return;
            }

            _secureVerificationPassword = value;

            PasswordValidationService.ValidateSecureVerificationPassword(this);

            FirePropertyChanged(nameof(SecureVerificationPassword));
         }
      }

      /// <summary>
      /// Password policy value loaded from view data. Like the other three policy properties, its
      /// setter runs Validate, and its own validator always records null.
      /// </summary>
      public long PasswordMinimalLength
      {
         get
         {
            return this._passwordMinimalLength;
         }

         set
         {
            if (this._passwordMinimalLength != value)
            {
               this._passwordMinimalLength = value;
               this.Validate();
               this.FirePropertyChanged();
            }
         }
      }

      public bool PasswordHasToContainANumber
      {
         get
         {
            return this._passwordHasToContainANumber;
         }

         set
         {
            if (this._passwordHasToContainANumber != value)
            {
               this._passwordHasToContainANumber = value;
               this.Validate();
               this.FirePropertyChanged();
            }
         }
      }

      public bool PasswordHasToContainASpecialCharacter
      {
         get
         {
            return this._passwordHasToContainASpecialCharacter;
         }

         set
         {
            if (this._passwordHasToContainASpecialCharacter != value)
            {
               this._passwordHasToContainASpecialCharacter = value;
               this.Validate();
               this.FirePropertyChanged();
            }
         }
      }

      public bool PasswordHasToContainASmallAndACapitalLetter
      {
         get
         {
            return this._passwordHasToContainASmallAndACapitalLetter;
         }

         set
         {
            if (this._passwordHasToContainASmallAndACapitalLetter != value)
            {
               this._passwordHasToContainASmallAndACapitalLetter = value;
               this.Validate();
               this.FirePropertyChanged();
            }
         }
      }

      #endregion Public Properties

      #region Private Methods

      private void ValidatePasswordMinimalLength()
      {
         string validationError = null;

         SetValidationError(nameof(PasswordMinimalLength), validationError);
      }

      private void ValidatePasswordHasToContainANumber()
      {
         string validationError = null;

         SetValidationError(nameof(PasswordHasToContainANumber), validationError);
      }

      private void ValidatePasswordHasToContainASpecialCharacter()
      {
         string validationError = null;

         SetValidationError(nameof(PasswordHasToContainASpecialCharacter), validationError);
      }

      private void ValidatePasswordHasToContainASmallAndACapitalLetter()
      {
         string validationError = null;

         SetValidationError(nameof(PasswordHasToContainASmallAndACapitalLetter), validationError);
      }

      #endregion Private Methods

      #region Public Properties

      public ReadOnlyObservableCollection<PasswordHistoryViewModel> PasswordHistories
      {
         get
         {
            return null;
         }
      }

      /// <summary>
      /// Read-only; only CopyFromViewData sets it.
      /// </summary>
      public bool WasInitiallyWindowsAuthentication
      {
         get
         {
            return _wasInitiallyWindowsAuthentication;
         }
      }

      /// <summary>
      /// Only this setter records or clears the error under this name; Validate never calls
      /// SetValidationError for it. Setting the same text again returns early without notifying.
      /// </summary>
      public string SecurePasswordValidationError
      {
         get
         {
            return _securePasswordValidationError;
         }
         set
         {
            if (_securePasswordValidationError == value) { return; }

            _securePasswordValidationError = value;
            SetValidationError(nameof(SecurePasswordValidationError), value);
            FirePropertyChanged(nameof(SecurePasswordValidationError));
         }
      }

      /// <summary>
      /// Works like SecurePasswordValidationError, but for the verification field.
      /// </summary>
      public string SecureVerificationPasswordValidationError
      {
         get
         {
            return _secureVerificationPasswordValidationError;
         }
         set
         {
            if (_secureVerificationPasswordValidationError == value) { return; }

            _secureVerificationPasswordValidationError = value;
            SetValidationError(nameof(SecureVerificationPasswordValidationError), value);
            FirePropertyChanged(nameof(SecureVerificationPasswordValidationError));
         }
      }

      /// <summary>
      /// Returns the same static array on every call.
      /// </summary>
      protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
      {
         [System.Diagnostics.DebuggerStepThrough]
         get
         {
            return _additionalIgnoredPropertiesForSettingDirtyFlag;
         }
      }
      #endregion Public Properties

      #region Private Methods

      private void ValidateSecurePasswordValidationError()
      {
         string validationError = null;

      }

      private void ValidateSecureVerificationPasswordValidationError()
      {
         string validationError = null;

      }

      #endregion Private Methods
   }
}
