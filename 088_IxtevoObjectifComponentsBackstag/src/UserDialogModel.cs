/*
 * Holds the editable state of one user record and checks it. That state covers login and
 * authentication kind, contact data, default root path, region, export/import rights, password
 * policy, password history and hourly rates. CopyFromViewData fills the model from a
 * UserDialogData, adds a local placeholder region, picks the hourly rate valid today, clears the
 * dirty flag and runs Validate. Most property setters then rerun Validate and raise a change
 * event, so errors are in place before listeners react. CopyToViewData writes the edited values
 * back, deriving the password and the effective export/import rights. Child view models live in
 * private collections that are exposed only through read-only wrappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Pairs this model with UserDialogData. Both CopyFromViewData and CopyToViewData cast the
    /// ViewData they receive to that type, so passing any other ViewData type throws an
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof (UserDialogData))]
    public class UserDialogModel : ValidatingViewModel, IViewModelWithHourlyRateDefinition, IPasswordValidationViewModel
    {
        /// <summary>
        /// Static and shared by every instance. These two error property names are handed to the
        /// base class through the AdditionalIgnoredPropertiesForSettingDirtyFlag override.
        /// </summary>
        private static readonly string[] _additionalIgnoredPropertiesForSettingDirtyFlag = new[]
        {
            "SecurePasswordValidationError",
            "SecureVerificationPasswordValidationError"
        };

        /// <summary>
        /// Captured once per CopyFromViewData from the loaded authentication mode and exposed
        /// through WasInitiallyWindowsAuthentication. Switching CurrentAuthentication or
        /// IsWindowsAuthenticationMode afterwards leaves it unchanged until the next load.
        /// </summary>
        private bool _wasInitiallyWindowsAuthentication;
        
        private long _rights;

        /// <summary>
        /// Always holds exactly two entries, Windows and SQL Server authentication, each paired
        /// with a label localized once in the constructor. Nothing in this class adds to it or
        /// removes from it.
        /// </summary>
        private readonly ObservableCollection<KeyValuePair<AuthenticationKind, string>> _authenticationKinds;
        public ObservableCollection<KeyValuePair<AuthenticationKind, string>> AuthenticationKinds
        {
            get { return _authenticationKinds; }
        }

        /// <summary>
        /// The editable backing lists for the child collections. The public properties wrap them
        /// read-only, so entries change only through AddChild, the CreateItemIn/RemoveItemFrom
        /// methods, AddHourlyRate/RemoveHourlyRate or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ResourcePoolUserViewModel> _resourcePoolUsers = new ViewModelCollection<ResourcePoolUserViewModel>();
        private readonly ViewModelCollection<ProjectAssignmentModel> _projectAssignments = new ViewModelCollection<ProjectAssignmentModel>();
        private readonly ViewModelCollection<GeographicalRegionViewModel> _allAvailableGeographicalRegions = new ViewModelCollection<GeographicalRegionViewModel>();
        /// <summary>
        /// Remembers the placeholder region added by the last CopyFromViewData. The next load uses
        /// it to remove the old placeholder, and CopyToViewData uses it to leave the placeholder
        /// out of the written region list.
        /// </summary>
        private GeographicalRegionViewModel _placeholderGeographicalRegion;
        /// <summary>
        /// Typed as plain ViewModel. Code here that needs rate details filters with
        /// OfType&lt;HourlyRateViewModel&gt;, while the foreach near the end of CopyFromViewData
        /// casts each entry directly.
        /// </summary>
        private ViewModelCollection<ViewModel> _hourlyRates = new ViewModelCollection<ViewModel>();
        private bool _hourlyRatesAreValid;
        private readonly ViewModelCollection<PasswordHistoryViewModel> _passwordHistories = new ViewModelCollection<PasswordHistoryViewModel>();
        /// <summary>
        /// Never filled from view data. CopyFromViewData resets both secure fields to null, so
        /// after a load they stay null until the SecurePassword or SecureVerificationPassword
        /// setter receives a value.
        /// </summary>
        private SecureString _securePassword;
        private SecureString _secureVerificationPassword;
        private bool _isWindowsAuthenticationMode;
        private string _password;
        private bool _isCurrentUserEdit;
        private bool _isAdministrator;
        private string _defaultRootPath;
        private string _databaseUserLogin;
        private string _databaseUserFullName;
        private byte[] _databaseUserPhoto;
        private EntityId _databaseUserId;
        private EntityId _geographicalRegionId;
        private bool _isNew;
        private AuthenticationKind _currentAuthentication;
        private string _tabPositionSettings;
        private string _databaseUserEMail;
        private bool _isReadOnly;
        private string _parentOrganizationCurrencyUnit;
        private EntityId _parentOrganizationId;
        private HourlyRateViewModel _selectedHourlyRate;
        private string _databaseUserInitials;
        private string _databaseUserPhone;
        private string _databaseUserMobile;
        private bool _databaseUserIsDisabled;
        private ElementStateViewModel _element;
        private ExportImportRights _exportImportRights;
        private bool _overrideExportImportRights;
        private ExportImportRights _inheritedRights;
        private long _passwordMinimalLength;
        private bool _passwordHasToContainANumber;
        private bool _passwordHasToContainASpecialCharacter;
        private bool _passwordHasToContainASmallAndACapitalLetter;
        private bool _passwordHasToBeDifferentToPasswordHistory;
        private long _validationPeriodOfStoredPasswordHistoryInDays;
        private ExportImportRights _productExportImportAllRights;
        private string _securePasswordValidationError;
        private string _secureVerificationPasswordValidationError;

        /// <summary>
        /// Wraps each private list in a ReadOnlyObservableCollection, so bound views see adds and
        /// removes live but cannot change the lists themselves.
        /// </summary>
        public UserDialogModel()
        {
            ResourcePoolUsers = new ReadOnlyObservableCollection<ResourcePoolUserViewModel>(_resourcePoolUsers);
            ProjectAssignments = new ReadOnlyObservableCollection<ProjectAssignmentModel>(_projectAssignments);
            AllAvailableGeographicalRegions = new ReadOnlyObservableCollection<GeographicalRegionViewModel>(_allAvailableGeographicalRegions);
            PasswordHistories = new ReadOnlyObservableCollection<PasswordHistoryViewModel>(_passwordHistories);
            HourlyRates = new ReadOnlyObservableCollection<ViewModel>(_hourlyRates);

            // Starts true so that ValidateHourlyRatesAreValid reports no error before any hourly
            // rate check has run.
            HourlyRatesAreValid = true;

            // The labels are localized once here and stored as strings, so they keep the language
            // that was active when the model was constructed.
            _authenticationKinds = new ObservableCollection<KeyValuePair<AuthenticationKind, string>>
            {
                new KeyValuePair<AuthenticationKind, string>(AuthenticationKind.WindowsAuthentication, LocalizationService.Localize("DatabaseCommon_AuthenticationKind_WindowsAuthentication")),
                new KeyValuePair<AuthenticationKind, string>(AuthenticationKind.SqlServerAuthentication, LocalizationService.Localize("DatabaseCommon_AuthenticationKind_SqlServerAuthentication")),
            };

            // Only the resource pool users and the hourly rates are registered with
            // ObserveChildren. Project assignments, regions and password histories are not.
            ObserveChildren(_resourcePoolUsers);
            ObserveChildren(_hourlyRates);
        }

        /// <summary>
        /// Subscribed in CopyFromViewData. It passes each add, remove or replace on the hourly rate
        /// list to HourlyRateService, together with this model and the current currency unit.
        /// </summary>
        private void HourlyRatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //RM 159282+98345 wird der Projektwährungscode direkt vom Organisationseditormodell geliefert
            HourlyRateService.HourlyRatesCollectionChanged(this, _hourlyRates, e, ParentOrganizationCurrencyUnit);
        }

        public bool HourlyRatesAreValid
        {
            get { return _hourlyRatesAreValid; }
            set
            {
                if (_hourlyRatesAreValid != value)
                {
                    _hourlyRatesAreValid = value;
                    FirePropertyChanged("HourlyRatesAreValid");
                }
            }
        }

        /// <summary>
        /// PropagateDialogValidation runs on every read, before base.IsValid is evaluated, so the
        /// returned flag reflects whatever that propagation sets.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // If this call were dropped, base.IsValid would be evaluated without the
                // propagation step running first.
                PropagateDialogValidation();

                return base.IsValid;
            }
        }

        public long Rights
        {
            get
            {
                return _rights;
            }
            set
            {
                if (_rights != value)
                {
                    var oldValue = _rights;
                    _rights = value;

                    // Validate runs before FirePropertyChanged, so listeners that react to the
                    // change already see the refreshed error set. The same order is used by the
                    // other validating setters.
                    Validate();
                    FirePropertyChanged("Rights");
                }
            }
        }

        /// <summary>
        /// Runs one check per property in a fixed order. Each check calls SetValidationError with
        /// its property name, and a null message clears an earlier error for that key. Only the
        /// checks for default root path, login, full name, e-mail and HourlyRatesAreValid can
        /// produce a message. The secure-password checks set nothing, so errors for those keys
        /// change only through their own setters.
        /// </summary>
        protected override void Validate()
        {
            ValidateRights();
            ValidateResourcePoolUsers();
            ValidateProjectAssignments();
            ValidateUsersView();
            ValidateIsWindowsAuthenticationMode();
            ValidatePassword();
            ValidateIsCurrentUserEdit();
            ValidateAllAvailableGeographicalRegions();
            ValidateSecurePassword();
            ValidateSecureVerificationPassword();
            ValidateIsNew();
            ValidateCurrentAuthentication();
            ValidateIsAdministrator();
            ValidateDefaultRootPath();
            ValidateDatabaseUserLogin();
            ValidateDatabaseUserFullName();
            ValidateDatabaseUserPhoto();
            ValidateDatabaseUserId();
            ValidateGeographicalRegionId();
            ValidateTabPositionSettings();
            ValidateDatabaseUserEMail();
            ValidateIsReadOnly();
            ValidateHourlyRates();
            ValidateParentOrganizationCurrencyUnit();
            ValidateParentOrganizationId();
            ValidateSelectedHourlyRate();
            ValidateHourlyRatesAreValid();
            ValidateDatabaseUserInitials();
            ValidateDatabaseUserPhone();
            ValidateDatabaseUserMobile();
            ValidateDatabaseUserIsDisabled();
            ValidateElement();
            ValidateExportImportRights();
            ValidateOverrideExportImportRights();
            ValidateInheritedRights();
            ValidatePasswordMinimalLength();
            ValidatePasswordHasToContainANumber();
            ValidatePasswordHasToContainASpecialCharacter();
            ValidatePasswordHasToContainASmallAndACapitalLetter();
            ValidatePasswordHasToBeDifferentToPasswordHistory();
            ValidateValidationPeriodOfStoredPasswordHistoryInDays();
            ValidatePasswordHistories();
            ValidateProductExportImportAllRights();
            ValidateSecurePasswordValidationError();
            ValidateSecureVerificationPasswordValidationError();
        }

        private void ValidateRights()
        {
            string errorMessage = null;
            // Always passes null, so any earlier error stored under "Rights" is cleared on every
            // Validate pass.
            SetValidationError("Rights", errorMessage);
        }

        /// <summary>
        /// Extends the base list in a fixed order: resource pool users, project assignments,
        /// regions (including the placeholder), the single element, password histories, then hourly
        /// rates.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(_resourcePoolUsers.Cast<ViewModel>());
            children.AddRange(_projectAssignments.Cast<ViewModel>());
            children.AddRange(_allAvailableGeographicalRegions.Cast<ViewModel>());
            // Added as a single entry even when no element has been assigned.
            children.Add(_element);
            children.AddRange(_passwordHistories.Cast<ViewModel>());
            children.AddRange(_hourlyRates.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Routes a child into the list named by propertyName. The cast in each case expects the
        /// matching child type, and an unknown name falls through to the base implementation.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ResourcePoolUsers":
                    _resourcePoolUsers.Add((ResourcePoolUserViewModel) childViewModel);
                    break;
                case "ProjectAssignments":
                    _projectAssignments.Add((ProjectAssignmentModel) childViewModel);
                    break;
                case "AllAvailableGeographicalRegions":
                    _allAvailableGeographicalRegions.Add((GeographicalRegionViewModel) childViewModel);
                    break;
                case "Element":
                    _element = (ElementStateViewModel)childViewModel;
                    break;
                case "PasswordHistories":
                    _passwordHistories.Add((PasswordHistoryViewModel)childViewModel);
                    break;
                case "HourlyRates":
                    // Hourly rates are stored without a cast, so any ViewModel subtype is accepted
                    // into this list.
                    _hourlyRates.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs after every branch, including the default case, so each added child ends up
            // with this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalar properties are assigned through their setters first, and most of those setters
        /// rerun the full Validate. The child collections are copied afterwards, followed by the
        /// placeholder region, the secure-password reset, the authentication kind and the hourly
        /// rate setup. The dirty flag is cleared last and one final Validate pass runs.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (UserDialogData)viewData;
            Rights = data.Rights;
            // Assigned before the login, so the backslash rules that ValidateDatabaseUserLogin
            // applies already use the loaded mode.
            IsWindowsAuthenticationMode = data.IsWindowsAuthenticationMode;
            Password = data.Password;
            IsCurrentUserEdit = data.IsCurrentUserEdit;
            IsAdministrator = data.IsAdministrator;
            DefaultRootPath = data.DefaultRootPath;
            DatabaseUserLogin = data.DatabaseUserLogin;
            DatabaseUserFullName = data.DatabaseUserFullName;
            DatabaseUserPhoto = data.DatabaseUserPhoto;
            DatabaseUserId = data.DatabaseUserId;
            GeographicalRegionId = data.GeographicalRegionId;
            TabPositionSettings = data.TabPositionSettings;
            DatabaseUserEMail = data.DatabaseUserEMail;
            ParentOrganizationCurrencyUnit = data.ParentOrganizationCurrencyUnit;
            ParentOrganizationId = data.ParentOrganizationId;
            DatabaseUserInitials = data.DatabaseUserInitials;
            DatabaseUserPhone = data.DatabaseUserPhone;
            DatabaseUserMobile = data.DatabaseUserMobile;
            DatabaseUserIsDisabled = data.DatabaseUserIsDisabled;
            ExportImportRights = data.ExportImportRights;
            OverrideExportImportRights = data.OverrideExportImportRights;
            InheritedRights = data.InheritedRights;
            PasswordMinimalLength = data.PasswordMinimalLength;
            PasswordHasToContainANumber = data.PasswordHasToContainANumber;
            PasswordHasToContainASpecialCharacter = data.PasswordHasToContainASpecialCharacter;
            PasswordHasToContainASmallAndACapitalLetter = data.PasswordHasToContainASmallAndACapitalLetter;
            PasswordHasToBeDifferentToPasswordHistory = data.PasswordHasToBeDifferentToPasswordHistory;
            ValidationPeriodOfStoredPasswordHistoryInDays = data.ValidationPeriodOfStoredPasswordHistoryInDays;
            // Refills each child collection from the matching view data list, using this model as
            // the owner of the created child view models.
            _resourcePoolUsers.CopyFromViewDataCollection<ResourcePoolUserViewData>(this, data.ResourcePoolUsers);
            _projectAssignments.CopyFromViewDataCollection<ProjectAssignmentData>(this, data.ProjectAssignments);
            // The previous placeholder is removed first, so it is not mixed into the freshly
            // copied region list.
            if (_placeholderGeographicalRegion != null)
                _allAvailableGeographicalRegions.Remove(_placeholderGeographicalRegion);
            _allAvailableGeographicalRegions.CopyFromViewDataCollection<GeographicalRegionViewData>(this, data.AllAvailableGeographicalRegions);
            // A null element in the data clears Element. Otherwise the ElementStateViewModel is
            // obtained through ViewModelFactory.GetOrCreate for this model.
            Element = data.Element == null ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element);
            _passwordHistories.CopyFromViewDataCollection<PasswordHistoryViewData>(this, data.PasswordHistories);
            _hourlyRates.CopyFromViewDataCollection<ViewData>(this, data.HourlyRates);

            // The placeholder region is added after the region list has been copied from the view
            // data. The id is then assigned again so the selection is resolved against a list that
            // now holds the placeholder. It replaces the placeholder added by the previous call.
            var item = CreateItemInAllAvailableGeographicalRegions(true);
            // The placeholder gets a localized "uninitialized" name so that it can be shown as the
            // choice for a user with no region.
            item.Name = LocalizationService.Localize("GeographicalRegion_Uninitialized");
            _placeholderGeographicalRegion = item;
            GeographicalRegionId = data.GeographicalRegionId;

            // These are direct field writes that bypass the setters, so no password validation and
            // no change event run. CopyToViewData then writes an empty password unless a new
            // secure value is set.
            _securePassword = null;
            _secureVerificationPassword = null;

            // Bug fix 106207: By pressing the Radio-Buttons Windows- or SQL-Server-Authentication, the firing of the change
            // event results in resetting the entered password.
            // For this purpose, we remember here whether our user was originally a Windows bzw. SQL-Server authentication user. Later on 
            // we can use this information in the .xaml to restoring the password if the user changes his authentication method.
            _wasInitiallyWindowsAuthentication = IsWindowsAuthenticationMode;

            // IsWindowsAuthenticationMode already holds the loaded value at this point. The
            // assignment it cascades inside the CurrentAuthentication setter therefore finds no
            // change and raises no second event for the mode.
            CurrentAuthentication = IsWindowsAuthenticationMode ? AuthenticationKind.WindowsAuthentication: AuthenticationKind.SqlServerAuthentication;

            // Only the date part of local time is kept, so validity is checked per calendar day,
            // not per moment.
            var now = DateTime.Now.Date;

            _hourlyRates.CollectionChanged += HourlyRatesCollectionChanged;
            // Whenever any rate's ValidFromDate or ValidToDate changes, HandleHourlyRatesChange
            // recomputes across the whole list.
            _hourlyRates.Observe(this,
                                    (sender, e) => HourlyRateService.HandleHourlyRatesChange(this, _hourlyRates, true),
                                    "ValidFromDate", "ValidToDate");

            //Calling this method is necessary as to calculate the average rate at this point 
            HourlyRateService.HandleHourlyRatesChange(this, _hourlyRates, true);

            // A missing start date counts as DateTime.MinValue and a missing end date as
            // DateTime.MaxValue. For example, a rate with neither date matches every day, and a
            // rate whose end date is yesterday is skipped. The first match in list order wins.
            var hourlyRateForToday =
                _hourlyRates.OfType<HourlyRateViewModel>().FirstOrDefault(h => h.ValidFromDate.GetValueOrDefault(DateTime.MinValue) <= now &&
                                                                               h.ValidToDate.GetValueOrDefault(DateTime.MaxValue) >= now);
            if (hourlyRateForToday == null)
            {
                // there is no hourly rate for today defined -> simply use the first one in the list (if there is one)
                hourlyRateForToday = _hourlyRates.OfType<HourlyRateViewModel>().FirstOrDefault();
            }

            if (hourlyRateForToday != null)
            {
                SelectedHourlyRate = hourlyRateForToday;
            }

            // Each rate takes the organization's currency unit and is marked clean, so loading
            // does not count as an edit to the rates. The cast in this foreach expects every entry
            // to be an HourlyRateViewModel.
            foreach (HourlyRateViewModel hourlyRate in _hourlyRates)
            {
                hourlyRate.ProjectCurrencyUnit = ParentOrganizationCurrencyUnit;
                hourlyRate.IsDirty = false;
            }

            //RM160316: Hilfsproperty um den korrekten icon-cursor im ProjectAssignmentGrid anzeigen zu können.
            ProductExportImportAllRights = ExportImportRightsService.GetProductExportImportRights();


            // the page was just loaded, reset dirty flag
            IsDirty = false;
            // Runs after the dirty reset, so the error set reflects the complete loaded state,
            // including the placeholder region and the selected hourly rate.
            Validate();
        }

        /// <summary>
        /// Only the members listed here are written back. IsCurrentUserEdit, the plain Password
        /// property, the parent organization values, the password policy values, resource pool
        /// users and project assignments are not set by this method.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UserDialogData)viewData;
            data.Rights = Rights;
            data.IsAdministrator = IsAdministrator;
            // Overwritten by the trimmed value assigned at the end of this method.
            data.DefaultRootPath = DefaultRootPath;
            data.DatabaseUserLogin = DatabaseUserLogin;
            data.DatabaseUserFullName = DatabaseUserFullName;
            data.DatabaseUserPhoto = DatabaseUserPhoto;
            data.DatabaseUserId = DatabaseUserId;
            data.GeographicalRegionId = GeographicalRegionId;
            data.DatabaseUserEMail = DatabaseUserEMail;
            data.DatabaseUserInitials = DatabaseUserInitials;
            data.DatabaseUserPhone = DatabaseUserPhone;
            data.DatabaseUserMobile = DatabaseUserMobile;
            data.DatabaseUserIsDisabled = DatabaseUserIsDisabled;
            // The local placeholder region is left out of the region list written back.
            data.AllAvailableGeographicalRegions = _allAvailableGeographicalRegions.GetViewDataCollection<GeographicalRegionViewData>(vm => vm != _placeholderGeographicalRegion);
            data.Element = Element == null ? null : Element.GetViewData<ElementStateViewData>();
            data.PasswordHistories = _passwordHistories.GetViewDataCollection<PasswordHistoryViewData>();
            data.TabPositionSettings = TabPositionSettings;

            data.IsWindowsAuthenticationMode = IsWindowsAuthenticationMode;

            // Windows mode always writes an empty password. In SQL Server mode an unset or
            // zero-length SecurePassword also writes empty, and otherwise PasswordService converts
            // it to a plain string. Because loading clears the secure field, saving without
            // retyping the password sends an empty one.
            if (IsWindowsAuthenticationMode)
            {
                data.Password = string.Empty;
            }
            else
            {
                if (_securePassword == null || _securePassword.Length == 0)
                {
                    data.Password = string.Empty;
                }
                else
                {
                    data.Password = PasswordService.ConvertToUnsecureString(_securePassword);
                }
            }

            data.HourlyRates = _hourlyRates.GetViewDataCollection<ViewData>();

            // The effective rights follow the override flag. With OverrideExportImportRights
            // false, InheritedRights is written even if ExportImportRights was edited. Both raw
            // values are still written separately below.
            data.ExportImportRights = OverrideExportImportRights ? ExportImportRights : InheritedRights;
            data.OverrideExportImportRights = OverrideExportImportRights;
            data.InheritedRights = InheritedRights;

            // Non-blank paths are trimmed, for example "  D:\work  " becomes "D:\work". Null,
            // empty or whitespace-only values are written unchanged, and ValidateDefaultRootPath
            // already flags those.
            data.DefaultRootPath = string.IsNullOrWhiteSpace(DefaultRootPath) ? DefaultRootPath : DefaultRootPath.Trim();
        }

        #region IObservable<EntityId>

        /// <summary>
        /// Yields up to four ids in a fixed order: the model's own EntityId, the user, the region
        /// and the parent organization. Any id that is null is skipped, so the sequence can be
        /// empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            
            if (DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }
            if (GeographicalRegionId != null)
            {
                yield return GeographicalRegionId;
            }
            if (ParentOrganizationId != null)
            {
                yield return ParentOrganizationId;
            }
        }

        #endregion

        #region ResourcePoolUsers

        public ReadOnlyObservableCollection<ResourcePoolUserViewModel> ResourcePoolUsers { get; private set; }

        #endregion

        #region ProjectAssignments

        public ReadOnlyObservableCollection<ProjectAssignmentModel> ProjectAssignments { get; private set; }

        /// <summary>
        /// Create item(s) in the collection ProjectAssignments
        /// (i.e. add new item(s) to the ProjectAssignments collection)
        /// </summary>
        public ProjectAssignmentModel CreateItemInProjectAssignments(bool localInitialization)
        {
            // With localInitialization the item is created here and initialized with this model's
            // EntityId and this model as owner. Otherwise ViewModelService builds it. Either way
            // it is appended and returned to the caller for further setup.
            ProjectAssignmentModel item;
            if (localInitialization)
            {
                item = new ProjectAssignmentModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProjectAssignmentModel>(this, 0, null);
            }
            // Passing this along with the item is the same add pattern used by the region and
            // password history create methods.
            _projectAssignments.Add(this, item);
            return item;
        }

        /// <summary>
        /// Deletes item(s) from the collection ProjectAssignments
        /// (i.e. removes the given item(s) from the ProjectAssignments collection)
        /// </summary>
        public void RemoveItemFromProjectAssignments(ProjectAssignmentModel item)
        {
            // Removes the item only from the list. Nothing else in this class is updated, and no
            // Validate runs.
            _projectAssignments.Remove(item);
        }

        #endregion

        /// <summary>
        /// Holds the password typed for SQL Server authentication. It is not read from view data,
        /// and CopyToViewData turns it into the written Password.
        /// </summary>
        public SecureString SecurePassword
        {
            get
            {
                return _securePassword;
            }
            set
            {
                // The guard compares references, not contents. A new SecureString instance with
                // the same characters still counts as a change, while mutating the stored instance
                // triggers nothing.
                if (ReferenceEquals(_securePassword, value))
                {
                    return;
                }

                _securePassword = value;

                // PasswordValidationService receives this model through
                // IPasswordValidationViewModel and runs before the change event fires, so
                // listeners see its result.
                PasswordValidationService.ValidateSecurePassword(this);

                FirePropertyChanged("SecurePassword");
            }
        }

        /// <summary>
        /// The confirmation entry. It follows the same reference guard and the same
        /// validate-before-notify order as SecurePassword, using
        /// PasswordValidationService.ValidateSecureVerificationPassword.
        /// </summary>
        public SecureString SecureVerificationPassword
        {
            get
            {
                return _secureVerificationPassword;
            }
            set
            {
                if (ReferenceEquals(_secureVerificationPassword, value))
                {
                    return;
                }

                _secureVerificationPassword = value;

                PasswordValidationService.ValidateSecureVerificationPassword(this);

                FirePropertyChanged("SecureVerificationPassword");
            }
        }

        #region UsersView

        /// <summary>
        /// ValidateDatabaseUserLogin reads the Users list of this view to find duplicate logins.
        /// While it is null, the duplicate check is skipped.
        /// </summary>
        public UsersViewModel UsersView { get; set; }
        private void ValidateUsersView()
        {
            string errorMessage = null;
            SetValidationError("UsersView", errorMessage);
        }

        #endregion

        /// <summary>
        /// Indicates that a user is NTLM Authentication mode.
        /// </summary>
        public bool IsWindowsAuthenticationMode
        {
            get { return _isWindowsAuthenticationMode; }
            set
            {
                if (_isWindowsAuthenticationMode != value)
                {
                    var oldValue = _isWindowsAuthenticationMode;
                    _isWindowsAuthenticationMode = value;

                    // Both the secure password check and the full Validate rerun, because the
                    // login rules branch on this flag. A backslash is rejected in SQL Server mode
                    // but required in Windows mode.
                    PasswordValidationService.ValidateSecurePassword(this);
                    Validate();

                    FirePropertyChanged("IsWindowsAuthenticationMode");
                }
            }
        }

       [SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities", Justification = "This is not a SQL string but a member of the view model")]
        public string Password
        {
            get { return _password; }
            set
            {
                // Filled from view data and revalidated on change, but CopyToViewData never reads
                // it and derives the written password from SecurePassword instead.
                if (_password != value)
                {
                    var oldValue = _password;
                    _password = value;

                    Validate();

                    FirePropertyChanged("Password");
                }
            }
        }

        public bool IsCurrentUserEdit
        {
            get { return _isCurrentUserEdit; }
            set
            {
                // Loaded from view data only, since CopyToViewData does not write it back.
                if (_isCurrentUserEdit != value)
                {
                    var oldValue = _isCurrentUserEdit;
                    _isCurrentUserEdit = value;

                    Validate();

                    FirePropertyChanged("IsCurrentUserEdit");
                }
            }
        }

        #region AllAvailableGeographicalRegions

        public ReadOnlyObservableCollection<GeographicalRegionViewModel> AllAvailableGeographicalRegions { get; private set; }

        /// <summary>
        /// Create item(s) in the collection AllAvailableGeographicalRegions
        /// (i.e. add new item(s) to the AllAvailableGeographicalRegions collection)
        /// </summary>
        public GeographicalRegionViewModel CreateItemInAllAvailableGeographicalRegions(bool localInitialization)
        {
            // Same creation pattern as CreateItemInProjectAssignments. CopyFromViewData also uses
            // it with localInitialization set to true to add the placeholder region.
            GeographicalRegionViewModel item;
            if (localInitialization)
            {
                item = new GeographicalRegionViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<GeographicalRegionViewModel>(this, 0, null);
            }
            _allAvailableGeographicalRegions.Add(this, item);
            return item;
        }

        /// <summary>
        /// Deletes item(s) from the collection AllAvailableGeographicalRegions
        /// (i.e. removes the given item(s) from the AllAvailableGeographicalRegions collection)
        /// </summary>
        public void RemoveItemFromAllAvailableGeographicalRegions(GeographicalRegionViewModel item)
        {
            // Removes by reference without checking for the placeholder, so removing
            // _placeholderGeographicalRegion here leaves the field still pointing at it.
            _allAvailableGeographicalRegions.Remove(item);
        }

        #endregion

        public bool IsAdministrator
        {
            get { return _isAdministrator; }
            set
            {
                if (_isAdministrator != value)
                {
                    var oldValue = _isAdministrator;
                    _isAdministrator = value;

                    // Its own check always clears, but the change still reruns every other check.
                    Validate();
                    FirePropertyChanged("IsAdministrator");
                }
            }
        }

        private void ValidatePassword()
        {
            string errorMessage = null;
            SetValidationError("Password", errorMessage);
        }

        /// <summary>
        /// Gets or sets the default root path.
        /// </summary>
        /// <value>The default root path.</value>
        public string DefaultRootPath 
        {
            get { return _defaultRootPath; }
            set
            {
                // Plain string inequality, so a value that differs only by surrounding spaces
                // counts as a change and is validated, which is how the whitespace error can
                // appear.
                if (_defaultRootPath != value)
                {
                    var oldValue = _defaultRootPath;
                    _defaultRootPath = value;

                    Validate();

                    FirePropertyChanged("DefaultRootPath");
                }
            }
        }

        private void ValidateIsCurrentUserEdit()
        {
            string errorMessage = null;
            SetValidationError("IsCurrentUserEdit", errorMessage);
        }

       [SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities", Justification = "This is not a SQL string but a member of the view model")]
        public string DatabaseUserLogin
        {
            get { return _databaseUserLogin; }
            set
            {
                if (_databaseUserLogin != value)
                {
                    var oldValue = _databaseUserLogin;
                    _databaseUserLogin = value;

                    // Rerunning Validate repeats the duplicate-login lookup in UsersView on every
                    // edit.
                    Validate();
                    FirePropertyChanged("DatabaseUserLogin");
                }
            }
        }

        private void ValidateSecurePassword()
        {
            // SecurePassword wird seit Migration auf RIA 3 (Bug 62823) von der UI gesetzt und nicht mehr von den ViewData.
            // Daher gibt es an dieser Stelle hier nichts mehr zu validieren.

            string errorMessage = null;
        }

       [SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities", Justification = "This is not a SQL string but a member of the view model")]
        public string DatabaseUserFullName
        {
            get { return _databaseUserFullName; }
            set
            {
                if (_databaseUserFullName != value)
                {
                    var oldValue = _databaseUserFullName;
                    _databaseUserFullName = value;

                    Validate();
                    FirePropertyChanged("DatabaseUserFullName");
                }
            }
        }

        private void ValidateSecureVerificationPassword()
        {
            // SecurePassword wird seit Migration auf RIA 3 (Bug 62823) von der UI gesetzt und nicht mehr von den ViewData.
            // Daher gibt es an dieser Stelle hier nichts mehr zu validieren.

            string errorMessage = null;
        }

        public byte[] DatabaseUserPhoto
        {
            get { return _databaseUserPhoto; }
            set
            {
                // Arrays are compared by reference, so assigning a new array with identical bytes
                // still revalidates and raises a change event.
                if (_databaseUserPhoto != value)
                {
                    var oldValue = _databaseUserPhoto;
                    _databaseUserPhoto = value;

                    Validate();
                    FirePropertyChanged("DatabaseUserPhoto");
                }
            }
        }

        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            set
            {
                // There is no equality guard on the store, so every assignment revalidates. The
                // event fires when the id goes from null to a value, or when the old id's
                // EqualsIgnoreVersion rejects the new one. An id that differs only in version is
                // stored silently.
                var oldValue = _databaseUserId;
                _databaseUserId = value;

                Validate();
                if (oldValue == null && _databaseUserId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }

        public EntityId GeographicalRegionId
        {
            get { return _geographicalRegionId; }
            set
            {
                // Same store-then-compare pattern as DatabaseUserId. The event fires only when the
                // id changes beyond its version.
                var oldValue = _geographicalRegionId;
                _geographicalRegionId = value;

                Validate();
                if (oldValue == null && _geographicalRegionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_geographicalRegionId))
                {
                    FirePropertyChanged("GeographicalRegionId");
                }
            }
        }

        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                // Unlike most setters, this one does not run Validate.
                if (_isNew != value)
                {
                    _isNew = value;

                    // immediately fire this event to be able to use this flag in XAML and to update values that are dependent on _isNew
                    FirePropertyChanged("IsNew");
                }
            }
        }

        private void ValidateIsAdministrator()
        {
            string errorMessage = null;
            SetValidationError("IsAdministrator", errorMessage);
        }

        /// <summary>
        /// Indicates the active authentication of a user.
        /// </summary>
        public AuthenticationKind CurrentAuthentication
        {
            get { return _currentAuthentication; }
            set
            {
                // Setting this drives IsWindowsAuthenticationMode, which revalidates and raises
                // its own event first. The CurrentAuthentication event follows, so a binding on
                // this property sees a mode that is already updated.
                if (_currentAuthentication != value)
                {
                    _currentAuthentication = value;

                    //Use property IsWindowsAuthenticationMode to bind it to the left control somewhere outside 
                    //of this model. It is used there for visibility purpose and therefore needs to have a property changed raised.
                    IsWindowsAuthenticationMode = _currentAuthentication == AuthenticationKind.WindowsAuthentication;

                    FirePropertyChanged("CurrentAuthentication");
                }
            }
        }

        /// <summary>
        /// Null, empty or whitespace-only paths give the empty error. A path with outer spaces such
        /// as " D:\work" gives the whitespace error. "D:\work" passes with no error.
        /// </summary>
        private void ValidateDefaultRootPath()
        {
            string errorMessage = null;

            if (string.IsNullOrWhiteSpace(_defaultRootPath))
            {
                errorMessage = LocalizationService.Localize("Workspace_DatabaseUserDialogModel_Exception_DefaultRootPathIsEmpty");
            }
            else if (_defaultRootPath != _defaultRootPath.Trim())
            {
                errorMessage = LocalizationService.Localize("Workspace_DatabaseUserDialogModel_Exception_DefaultRootPathHasLeadingOrTrailingWhitespace");
            }
            SetValidationError("DefaultRootPath", errorMessage);
        }

        private void ValidateDatabaseUserLogin()
        {
            string errorMessage = null;
            // The checks run in order and the first hit wins: null or empty, whitespace-only,
            // longer than 255 characters, backslash in SQL Server mode, then a duplicate login.
            // Duplicates are matched case-insensitively against other users whose EntityId differs
            // ignoring version. The Windows format check runs only if none of these hit, so a
            // duplicate malformed login reports "already exists".
            if (string.IsNullOrEmpty(_databaseUserLogin))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_LoginIsEmpty");
            }
            else if (string.IsNullOrEmpty(_databaseUserLogin.Trim()))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_LoginIsEmpty");
            }
            else if (_databaseUserLogin != null && _databaseUserLogin.Length > 255)
            {
                errorMessage = LocalizationService.Localize("UserDialog_Validation_LoginIsTooLong");
            }
            else if (!IsWindowsAuthenticationMode && _databaseUserLogin.Contains('\\'))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_LoginIsInvalid");
            }
            else if (UsersView != null && UsersView.Users.Any(cur => !cur.EntityId.EqualsIgnoreVersion(EntityId) && cur.DatabaseUserLogin.Equals(DatabaseUserLogin, StringComparison.InvariantCultureIgnoreCase)))
            {
                errorMessage = LocalizationService.Localize("UserDialog_Validation_LoginAlreadyExists");
            }
            else if (IsWindowsAuthenticationMode)
            {
                // Windows logins need exactly one backslash that is neither first nor last.
                // "DOM\jdoe" passes. "jdoe" (index -1), "\jdoe" (index 0), "DOM\" (last position)
                // and "A\B\C" (first and last backslash differ) all fail.
                int indexOfFirstBackslash = _databaseUserLogin.IndexOf('\\');
                int indexOfLastBackslash = _databaseUserLogin.LastIndexOf('\\');
                if (indexOfFirstBackslash <= 0 ||
                    indexOfFirstBackslash == _databaseUserLogin.Length - 1 ||
                    indexOfFirstBackslash != indexOfLastBackslash)
                {
                    errorMessage = LocalizationService.Localize("GenericDialog_Validation_LoginIsInvalid");
                }
            }

            SetValidationError("DatabaseUserLogin", errorMessage);
        }

        /// <summary>
        /// Null or empty gives the empty error, and more than 255 characters gives the too-long
        /// error. The two cannot both apply, and a whitespace-only name passes.
        /// </summary>
        private void ValidateDatabaseUserFullName()
        {
            string errorMessage = null;
            if (string.IsNullOrEmpty(_databaseUserFullName))
            {
                errorMessage = LocalizationService.Localize("UserDialog_Validation_FullNameIsEmpty");
            }
            if (_databaseUserFullName != null && _databaseUserFullName.Length > 255)
            {
                errorMessage = LocalizationService.Localize("UserDialog_Validation_FullNameIsTooLong");
            }

            SetValidationError("DatabaseUserFullName", errorMessage);
        }

        private void ValidateIsNew()
        {
            string errorMessage = null;
            SetValidationError("IsNew", errorMessage);
        }

        private void ValidateDatabaseUserPhoto()
        {
            string errorMessage = null;
            SetValidationError("DatabaseUserPhoto", errorMessage);
        }

        private void ValidateCurrentAuthentication()
        {
            string errorMessage = null;
            SetValidationError("CurrentAuthentication", errorMessage);
        }

        private void ValidateDatabaseUserId()
        {
            string errorMessage = null;
            SetValidationError("DatabaseUserId", errorMessage);
        }

        private void ValidateGeographicalRegionId()
        {
            string errorMessage = null;
            SetValidationError("GeographicalRegionId", errorMessage);
        }

        /// <summary>
        /// Stored and round-tripped unchanged. No format check applies.
        /// </summary>
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;

                    Validate();

                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string errorMessage = null;
            SetValidationError("TabPositionSettings", errorMessage);
        }

        private void ValidateResourcePoolUsers()
        {
            string errorMessage = null;
            SetValidationError("ResourcePoolUsers", errorMessage);
        }

        private void ValidateProjectAssignments()
        {
            string errorMessage = null;
            SetValidationError("ProjectAssignments", errorMessage);
        }

        private void ValidateAllAvailableGeographicalRegions()
        {
            string errorMessage = null;
            SetValidationError("AllAvailableGeographicalRegions", errorMessage);
        }

        private void ValidateIsWindowsAuthentication()
        {
            string errorMessage = null;
            SetValidationError("IsWindowsAuthentication", errorMessage);
        }

        private void ValidateIsWindowsAuthenticationMode()
        {
            string errorMessage = null;
            SetValidationError("IsWindowsAuthenticationMode", errorMessage);
        }

        /// <summary>
        /// The address is optional, so null or empty passes. Any other value must satisfy
        /// EMailHelper.IsValidEmail.
        /// </summary>
        private void ValidateDatabaseUserEMail()
        {
            string errorMessage = null;

            if (!string.IsNullOrEmpty(_databaseUserEMail))
            {
                if (!EMailHelper.IsValidEmail(_databaseUserEMail))
                {
                    errorMessage = LocalizationService.Localize("UserDialogModel_Validation_EmailMustBeValid");
                }
            }
            SetValidationError("DatabaseUserEMail", errorMessage);
        }

        public string DatabaseUserEMail
        {
            get { return _databaseUserEMail; }
            set
            {
                // Every change, including clearing the field, reruns all checks.
                if (_databaseUserEMail != value)
                {
                    var oldValue = _databaseUserEMail;
                    _databaseUserEMail = value;

                    Validate();
                    FirePropertyChanged("DatabaseUserEMail");
                }
            }
        }

        /// <summary>
        /// Gibt an ob das Model im readonly Modus angezeigt wird.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Only raises the change event. Read-only mode does not block the other setters in
                // this class.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;
            SetValidationError("IsReadOnly", errorMessage);
        }

        private void ValidateHourlyRates()
        {
            string errorMessage = null;
            SetValidationError("HourlyRates", errorMessage);
        }

        /// <summary>
        /// Read-only view over _hourlyRates. Entries are added through AddHourlyRate or
        /// CopyFromViewData and removed through RemoveHourlyRate.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> HourlyRates { get; private set; }

        /// <summary>
        /// Adds the given child view model to the collection HourlyRates.
        /// </summary>
        public void AddHourlyRate(ViewModel childViewModel)
        {
            // Goes through AddChild, so the rate is appended and parented. If CopyFromViewData has
            // already subscribed the list, HourlyRatesCollectionChanged then passes the add to
            // HourlyRateService.
            AddChild(childViewModel, "HourlyRates");
        }

        /// <summary>
        /// Removes the given child view model from the collection HourlyRates.
        /// </summary>
        public void RemoveHourlyRate(ViewModel childViewModel)
        {
            // Removal is left to HourlyRateService, which receives both this model and the list.
            HourlyRateService.RemoveHourlyRate(this, _hourlyRates, childViewModel);
        }

        public string ParentOrganizationCurrencyUnit
        {
            get { return _parentOrganizationCurrencyUnit; }
            internal set
            {
                // The setter is internal and runs no Validate. It does not push the new value to
                // existing rates, since CopyFromViewData copies the unit into each rate only at
                // load time.
                if (_parentOrganizationCurrencyUnit != value)
                {
                    var oldValue = _parentOrganizationCurrencyUnit;
                    _parentOrganizationCurrencyUnit = value;

                    FirePropertyChanged("ParentOrganizationCurrencyUnit");
                }
            }
        }

        public EntityId ParentOrganizationId
        {
            get { return _parentOrganizationId; }
            internal set
            {
                // Same store-then-compare pattern as DatabaseUserId, with no Validate call.
                var oldValue = _parentOrganizationId;
                _parentOrganizationId = value;

                if (oldValue == null && _parentOrganizationId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_parentOrganizationId))
                {
                    FirePropertyChanged("ParentOrganizationId");
                }
            }
        }

        private void ValidateParentOrganizationCurrencyUnit()
        {
            string errorMessage = null;
            SetValidationError("ParentOrganizationCurrencyUnit", errorMessage);
        }

        private void ValidateParentOrganizationId()
        {
            string errorMessage = null;
            SetValidationError("ParentOrganizationId", errorMessage);
        }

        public HourlyRateViewModel SelectedHourlyRate
        {
            get { return _selectedHourlyRate; }
            set
            {
                // Reference comparison, and no Validate call. CopyFromViewData sets it to the rate
                // valid today or to the first rate.
                if (_selectedHourlyRate != value)
                {
                    _selectedHourlyRate = value;
                    FirePropertyChanged("SelectedHourlyRate");
                }
            }
        }

        private void ValidateSelectedHourlyRate()
        {
            string errorMessage = null;
            SetValidationError("SelectedHourlyRate", errorMessage);
        }

        public bool IsProjectScope
        {
            // Always false for this model.
            get { return false; }
        }

        private void ValidateHourlyRatesAreValid()
        {
            string errorMessage = null;

            // The HourlyRatesAreValid setter does not call Validate, so this error appears or
            // clears only on the next Validate pass.
            if (!HourlyRatesAreValid)
            {
                errorMessage = LocalizationManager.Instance.LocalizeString("Hourly_Rates_Invalid_Message", true, false, false);
            }


            SetValidationError("HourlyRatesAreValid", errorMessage);
        }

        /// <summary>
        /// Gets or sets the user's short name.
        /// </summary>
        /// <value>The user's short name.</value>
        public string DatabaseUserInitials
        {
            get { return _databaseUserInitials; }
            set
            {
                if (_databaseUserInitials != value)
                {
                    // No content check applies to initials, but the change still reruns all
                    // checks.
                    _databaseUserInitials = value;

                    Validate();
                    FirePropertyChanged("DatabaseUserInitials");
                }
            }
        }

        private void ValidateDatabaseUserInitials()
        {
            string errorMessage = null;
            SetValidationError("DatabaseUserInitials", errorMessage);
        }

        public string DatabaseUserPhone
        {
            get { return _databaseUserPhone; }
            set
            {
                if (_databaseUserPhone != value)
                {
                    // Phone and mobile have no content rules, and their checks always clear.
                    _databaseUserPhone = value;

                    Validate();
                    FirePropertyChanged("DatabaseUserPhone");
                }
            }
        }

        public string DatabaseUserMobile
        {
            get { return _databaseUserMobile; }
            set
            {
                if (_databaseUserMobile != value)
                {
                    _databaseUserMobile = value;

                    Validate();
                    FirePropertyChanged("DatabaseUserMobile");
                }
            }
        }

        private void ValidateDatabaseUserPhone()
        {
            string errorMessage = null;
            SetValidationError("DatabaseUserPhone", errorMessage);
        }

        private void ValidateDatabaseUserMobile()
        {
            string errorMessage = null;
            SetValidationError("DatabaseUserMobile", errorMessage);
        }

        public bool DatabaseUserIsDisabled
        {
            get { return _databaseUserIsDisabled; }
            set
            {
                if (_databaseUserIsDisabled != value)
                {
                    // Round-tripped to the view data. Its check always clears.
                    _databaseUserIsDisabled = value;

                    Validate();
                    FirePropertyChanged("DatabaseUserIsDisabled");
                }
            }
        }

        private void ValidateDatabaseUserIsDisabled()
        {
            string errorMessage = null;
            SetValidationError("DatabaseUserIsDisabled", errorMessage);
        }

        public string ViewContext
        {
            // Constant "UserDialog" for every instance.
            get { return "UserDialog"; }
        }

        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                // A non-null element is parented to this model before Validate and the change
                // event run, so listeners see a fully attached child.
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        private void ValidateElement()
        {
            string errorMessage = null;
            SetValidationError("Element", errorMessage);
        }

        /// <summary>
        /// Vererbte und überschriebenen Exportier-/Importberechtigung
        /// </summary>
        public ExportImportRights ExportImportRights
        {
            get { return _exportImportRights; }
            set
            {
                if (_exportImportRights != value)
                {
                    // Editable rights. They reach the view data as the effective rights only while
                    // OverrideExportImportRights is true.
                    _exportImportRights = value;

                    Validate();
                    FirePropertyChanged("ExportImportRights");
                }
            }
        }

        /// <summary>
        /// Sofern die Berechtigungen überschrieben werden sollen, kann dies hier aktiviert werden
        /// </summary>
        public bool OverrideExportImportRights
        {
            get { return _overrideExportImportRights; }
            set
            {
                if (_overrideExportImportRights != value)
                {
                    // Decides in CopyToViewData whether ExportImportRights or InheritedRights
                    // becomes the written effective value.
                    _overrideExportImportRights = value;

                    Validate();
                    FirePropertyChanged("OverrideExportImportRights");
                }
            }
        }

        /// <summary>
        /// vom Org-Knoten geerbten Exportier-/Importberechtigung
        /// </summary>
        public ExportImportRights InheritedRights
        {
            get { return _inheritedRights; }
            set
            {
                if (_inheritedRights != value)
                {
                    // Used as the effective rights whenever override is off.
                    _inheritedRights = value;

                    Validate();
                    FirePropertyChanged("InheritedRights");
                }
            }
        }

        private void ValidateExportImportRights()
        {
            // The three rights checks always clear, so any combination of values is accepted.
            var errorMessage = (string)null;
            SetValidationError("ExportImportRights", errorMessage);
        }

        private void ValidateInheritedRights()
        {
            var errorMessage = (string)null;
            SetValidationError("InheritedRights", errorMessage);
        }

        private void ValidateOverrideExportImportRights()
        {
            var errorMessage = (string)null;
            SetValidationError("OverrideExportImportRights", errorMessage);
        }

        /// <summary>
        /// Minimale gültige Passwortlänge
        /// </summary>
        public long PasswordMinimalLength
        {
            get
            {
                return _passwordMinimalLength;
            }
            set
            {
                // This policy value and the four that follow are loaded from view data and not
                // written back by CopyToViewData. Each change still reruns Validate.
                if (_passwordMinimalLength != value)
                {
                    var oldValue = _passwordMinimalLength;
                    _passwordMinimalLength = value;
                    Validate();

                    FirePropertyChanged("PasswordMinimalLength");
                }
            }
        }


        /// <summary> 
        /// Passwort muss mindestens eine Ziffer enthalten    
        /// </summary>
        public bool PasswordHasToContainANumber
        {
            get
            {
                return _passwordHasToContainANumber;
            }
            set
            {
                if (_passwordHasToContainANumber != value)
                {
                    var oldValue = _passwordHasToContainANumber;
                    _passwordHasToContainANumber = value;
                    Validate();

                    FirePropertyChanged("PasswordHasToContainANumber");
                }
            }
        }

        /// <summary> 
        /// Passwort muss mindestens ein Sonderzeichen enthalten 
        /// </summary>
        public bool PasswordHasToContainASpecialCharacter
        {
            get
            {
                return _passwordHasToContainASpecialCharacter;
            }
            set
            {
                if (_passwordHasToContainASpecialCharacter != value)
                {
                    var oldValue = _passwordHasToContainASpecialCharacter;
                    _passwordHasToContainASpecialCharacter = value;
                    Validate();

                    FirePropertyChanged("PasswordHasToContainASpecialCharacter");
                }
            }
        }

        /// <summary>
        /// Passwort muss mindestens einen Klein- und einen Großbuchstaben enthalten    
        /// </summary>
        public bool PasswordHasToContainASmallAndACapitalLetter
        {
            get
            {
                return _passwordHasToContainASmallAndACapitalLetter;
            }
            set
            {
                if (_passwordHasToContainASmallAndACapitalLetter != value)
                {
                    var oldValue = _passwordHasToContainASmallAndACapitalLetter;
                    _passwordHasToContainASmallAndACapitalLetter = value;
                    Validate();

                    FirePropertyChanged("PasswordHasToContainASmallAndACapitalLetter");
                }
            }
        }

        private void ValidatePasswordMinimalLength()
        {
            // Like the other policy checks below, this one always clears its key, so a policy
            // value never produces an error in this model.
            string errorMessage = null;    
            // Die Prüfung auf die MinimalLength wird direkt im ChangePasswordService durchgeführt.
            // An dieser Stelle findet keine Prüfung statt.
            SetValidationError("PasswordMinimalLength", errorMessage);
        }

        private void ValidatePasswordHasToContainANumbe()
        {
            string errorMessage = null;
            // Die Prüfung auf die Nummern wird direkt im ChangePasswordService durchgeführt.
            // An dieser Stelle findet keine Prüfung statt.

            SetValidationError("PasswordHasToContainANumbe", errorMessage);
        }

        private void ValidatePasswordHasToContainASpecialCharacter()
        {
            string errorMessage = null;
            // Die Prüfung auf Sonderzeichen wird direkt im ChangePasswordService durchgeführt.
            // An dieser Stelle findet keine Prüfung statt.
            SetValidationError("PasswordHasToContainASpecialCharacter", errorMessage);
        }

        private void ValidatePasswordHasToContainASmallAndACapitalLetter()
        {
            string errorMessage = null;
            // Die Prüfung auf Klein- und Großbuchstaben wird direkt im ChangePasswordService durchgeführt.
            // An dieser Stelle findet keine Prüfung statt.
            SetValidationError("PasswordHasToContainASmallAndACapitalLetter", errorMessage);
        }

        private void ValidatePasswordHasToContainANumber()
        {
            string errorMessage = null;
            // Always clears "PasswordHasToContainANumber". This is the method Validate calls for
            // that key.
            SetValidationError("PasswordHasToContainANumber", errorMessage);

        }

        /// <summary>
        /// Das aktuelle Passwort muss sich vom Verlauf des Passworterstellens unterscheiden.
        /// </summary>
        public bool PasswordHasToBeDifferentToPasswordHistory
        {
            get
            {
                return _passwordHasToBeDifferentToPasswordHistory;
            }
            set
            {
                if (_passwordHasToBeDifferentToPasswordHistory != value)
                {
                    var oldValue = _passwordHasToBeDifferentToPasswordHistory;
                    _passwordHasToBeDifferentToPasswordHistory = value;

                    // The setter revalidates, but the matching check always clears its key.
                    Validate();
                    FirePropertyChanged("PasswordHasToBeDifferentToPasswordHistory");
                }
            }
        }

        /// <summary>
        /// Die Zeitspanne in Tagen in der Passwort-Verwendung nicht erlaubt ist.
        /// </summary>
        public long ValidationPeriodOfStoredPasswordHistoryInDays
        {
            get
            {
                return _validationPeriodOfStoredPasswordHistoryInDays;
            }
            set
            {
                if (_validationPeriodOfStoredPasswordHistoryInDays != value)
                {
                    var oldValue = _validationPeriodOfStoredPasswordHistoryInDays;
                    _validationPeriodOfStoredPasswordHistoryInDays = value;
                    // A count of days. It is neither range-checked nor written back here.
                    Validate();

                    FirePropertyChanged("ValidationPeriodOfStoredPasswordHistoryInDays");
                }
            }
        }

        #region PasswordHistories

        /// <summary>
        /// Filled from view data and written back in full by CopyToViewData.
        /// </summary>
        public ReadOnlyObservableCollection<PasswordHistoryViewModel> PasswordHistories { get; private set; }

        /// <summary>
        /// Create item(s) in the collection PasswordHistories
        /// (i.e. add new item(s) to the PasswordHistories collection)
        /// </summary>
        public PasswordHistoryViewModel CreateItemInPasswordHistories(bool localInitialization)
        {
            // Same creation pattern as the other CreateItemIn methods, with the item initialized
            // against this model's EntityId when created locally.
            PasswordHistoryViewModel item;
            if (localInitialization)
            {
                item = new PasswordHistoryViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<PasswordHistoryViewModel>(this, 0, null);
            }
            _passwordHistories.Add(this, item);
            return item;
        }

        /// <summary>
        /// Deletes item(s) from the collection PasswordHistories
        /// (i.e. removes the given item(s) from the PasswordHistories collection)
        /// </summary> 
        public void RemoveItemFromPasswordHistories(PasswordHistoryViewModel item)
        {
            // Removes only from the list. The change reaches the view data through the next
            // CopyToViewData.
            _passwordHistories.Remove(item);
        }

        #endregion

        private void ValidatePasswordHasToBeDifferentToPasswordHistory()
        {
            string errorMessage = null;
            SetValidationError("PasswordHasToBeDifferentToPasswordHistory", errorMessage);
        }

        private void ValidateValidationPeriodOfStoredPasswordHistoryInDays()
        {
            string errorMessage = null;
            SetValidationError("ValidationPeriodOfStoredPasswordHistoryInDays", errorMessage);
        }

        private void ValidatePasswordHistories()
        {
            string errorMessage = null;
            SetValidationError("PasswordHistories", errorMessage);
        }

        /// <summary>
        /// Zustand der Exportier-/Importberechtigung für das Produkt
        /// </summary>
        public ExportImportRights ProductExportImportAllRights
        {
            get
            {
                return _productExportImportAllRights;
            }
            set
            {
                // No Validate runs. CopyFromViewData sets this once per load from
                // ExportImportRightsService.
                if (_productExportImportAllRights == value)
                {
                    return;
                }

                _productExportImportAllRights = value;
                FirePropertyChanged("ProductExportImportAllRights");
            }
        }

        private void ValidateProductExportImportAllRights()
        {
            string errorMessage = null;
            SetValidationError("ProductExportImportAllRights", errorMessage);
        }

        /// <summary>
        /// Read-only. It reports the mode as it was at the last load, not the current selection.
        /// </summary>
        public bool WasInitiallyWindowsAuthentication { get { return _wasInitiallyWindowsAuthentication; } }


        public string SecurePasswordValidationError
        {
            get
            {
                return _securePasswordValidationError;
            }
            set
            {
                // A repeated identical message is ignored. Otherwise the message is stored and
                // registered under the same key, and null clears that error.
                if (_securePasswordValidationError == value)
                {
                    return;
                }

                _securePasswordValidationError = value;
                // Because Validate's own check for this key does nothing, only this setter can add
                // or clear the error.
                SetValidationError("SecurePasswordValidationError", value);
                FirePropertyChanged("SecurePasswordValidationError");
            }
        }

        public string SecureVerificationPasswordValidationError
        {
            get
            {
                return _secureVerificationPasswordValidationError;
            }
            set
            {
                // Mirrors SecurePasswordValidationError for the confirmation entry, with the same
                // key-per-property registration and the same clearing on null.
                if (_secureVerificationPasswordValidationError == value)
                {
                    return;
                }

                _secureVerificationPasswordValidationError = value;
                SetValidationError("SecureVerificationPasswordValidationError", value);
                FirePropertyChanged("SecureVerificationPasswordValidationError");
            }
        }

        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
        {
            // Returns the shared static array of the two password error property names.
            get { return _additionalIgnoredPropertiesForSettingDirtyFlag; }
        }

        private void ValidateSecurePasswordValidationError()
        {
            // Sets nothing, so Validate passes leave the password errors written by the two error
            // setters in place.
            string errorMessage = null;
        }

        private void ValidateSecureVerificationPasswordValidationError()
        {
            // Same as above for the confirmation error.
            string errorMessage = null;
        }
    }
}
