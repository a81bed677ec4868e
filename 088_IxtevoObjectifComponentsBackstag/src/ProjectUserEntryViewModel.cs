/*
 * Wraps one project user entry for binding and validation. CopyFromViewData fills the scalar
 * properties and two child collections from a ProjectUserEntryViewData, and CopyToViewData writes
 * back only the editable subset plus both collections. Public setters compare, store, rerun
 * Validate over every property and then raise a change notification, while internal and private
 * setters only store and notify. Entity id properties treat ids that differ only in version as
 * equal, so such updates are stored without a notification. The child collections are exposed as
 * live read-only views and change only through the create, remove and AddChild methods, whose
 * items GetChildren hands back to the framework.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ProjectUserEntryViewData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to, so any other view data type
    /// fails at that cast.
    /// </summary>
    [ViewModel(typeof(ProjectUserEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ProjectUserEntryViewModel : ValidatingViewModel
    {
        #region Private variables

        /// <summary>
        /// Backing fields start at CLR defaults, false for the flags and null for strings and ids,
        /// so until CopyFromViewData runs the getters return those defaults and
        /// GetObservedEntityIds can yield at most EntityId.
        /// </summary>
        private bool _isDisabled;
        private bool _currentUserCanEditAvailabilities;
        private bool _isCurrentUser;
        private bool _isProjectAdministrator;
        private string _databaseUserLogin;
        private string _databaseUserFullName;
        private EntityId _databaseUserId;
        private EntityId _userId;
        private string _parentOrganizationName;
        private EntityId _parentOrganizationId;
        private bool _isActive;
        /// <summary>
        /// Readonly so that the read-only views built in the constructor always track these same
        /// instances; every addition and removal must go through these fields.
        /// </summary>
        private readonly ViewModelCollection<ProjectUserFunctionalScopeAssignmentViewModel> _functionalScopeAssignments = new ViewModelCollection<ProjectUserFunctionalScopeAssignmentViewModel>();
        private readonly ViewModelCollection<ProjectUsersViewIncludedFunctionalScopeViewModel> _includedFunctionalScopeAssignments = new ViewModelCollection<ProjectUsersViewIncludedFunctionalScopeViewModel>();
        private bool _databaseUserIsDisabled;
        private string _databaseUserEMail;

        #endregion

        #region Construction

        public ProjectUserEntryViewModel()
        {
            // ReadOnlyObservableCollection wraps the list rather than copying it, so bound views
            // see every later Add and Remove on the private collections while callers cannot
            // change them directly.
            FunctionalScopeAssignments = new ReadOnlyObservableCollection<ProjectUserFunctionalScopeAssignmentViewModel>(_functionalScopeAssignments);
            IncludedFunctionalScopeAssignments = new ReadOnlyObservableCollection<ProjectUsersViewIncludedFunctionalScopeViewModel>(_includedFunctionalScopeAssignments);
        }

        #endregion

        #region Public properties

        public bool IsDisabled
        {
            get
            {
                return _isDisabled;
            }
            set
            {
                // Equal values return early, so assigning the same flag again, for example when
                // CopyFromViewData reloads unchanged data, causes neither a Validate pass nor a
                // notification.
                if (_isDisabled != value)
                {
                    var oldValue = _isDisabled;
                    _isDisabled = value;
                    // Validate runs before the notification so that listeners reacting to the
                    // change already see the refreshed validation state.
                    Validate();
                    FirePropertyChanged("IsDisabled");
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs every property validator whenever any validated property changes, not just the
        /// changed one. Each validator here passes null, which clears that property's error, so no
        /// property reports an error; a real rule belongs in the matching Validate method as a
        /// non-null message.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsDisabled();
            ValidateCurrentUserCanEditAvailabilities();
            ValidateIsCurrentUser();
            ValidateIsProjectAdministrator();
            ValidateDatabaseUserLogin();
            ValidateDatabaseUserFullName();
            ValidateDatabaseUserId();
            ValidateUserId();
            ValidateIsActive();
            ValidateParentOrganizationName();
            ValidateParentOrganizationId();
            ValidateFunctionalScopeAssignments();
            ValidateIncludedFunctionalScopeAssignments();
            ValidateDatabaseUserIsDisabled();
            ValidateDatabaseUserEMail();
        }

        /// <summary>
        /// The key passed to SetValidationError has to match the property name exactly so the error
        /// attaches to the right binding.
        /// </summary>
        private void ValidateIsDisabled()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("IsDisabled", validationError);
        }

        #endregion

        #region Data transfer

        /// <summary>
        /// Assigns through the property setters rather than the fields, so each real change raises
        /// its notification and the public setters rerun Validate, possibly several times in one
        /// load. UserId has a private setter and is assigned only here. The child collections are
        /// synchronized last, with this entry passed as their parent.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProjectUserEntryViewData)viewData;
            IsDisabled = data.IsDisabled;
            CurrentUserCanEditAvailabilities = data.CurrentUserCanEditAvailabilities;
            IsCurrentUser = data.IsCurrentUser;
            IsProjectAdministrator = data.IsProjectAdministrator;
            DatabaseUserLogin = data.DatabaseUserLogin;
            DatabaseUserFullName = data.DatabaseUserFullName;
            DatabaseUserId = data.DatabaseUserId;
            IsActive = data.IsActive;
            ParentOrganizationName = data.ParentOrganizationName;
            ParentOrganizationId = data.ParentOrganizationId;
            DatabaseUserIsDisabled = data.DatabaseUserIsDisabled;
            DatabaseUserEMail = data.DatabaseUserEMail;
            UserId = data.UserId;
            _functionalScopeAssignments.CopyFromViewDataCollection<ProjectUserFunctionalScopeAssignmentViewData>(this, data.FunctionalScopeAssignments);
            _includedFunctionalScopeAssignments.CopyFromViewDataCollection<ProjectUsersViewIncludedFunctionalScopeViewData>(this, data.IncludedFunctionalScopeAssignments);
        }

        /// <summary>
        /// Writes back only IsDisabled, IsProjectAdministrator, DatabaseUserId, IsActive,
        /// DatabaseUserEMail, UserId and both collections. Login, full name, parent organization
        /// name and id, IsCurrentUser, CurrentUserCanEditAvailabilities and DatabaseUserIsDisabled
        /// flow inward only, so changes to them never reach the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProjectUserEntryViewData)viewData;
            data.IsDisabled = IsDisabled;
            data.IsProjectAdministrator = IsProjectAdministrator;
            data.DatabaseUserId = DatabaseUserId;
            data.IsActive = IsActive;
            data.DatabaseUserEMail = DatabaseUserEMail;
            data.UserId = UserId;
            // The view data collections are rebuilt from the current child view models, so items
            // added or removed through the create and remove methods are reflected.
            data.FunctionalScopeAssignments = _functionalScopeAssignments.GetViewDataCollection<ProjectUserFunctionalScopeAssignmentViewData>();
            data.IncludedFunctionalScopeAssignments = _includedFunctionalScopeAssignments.GetViewDataCollection<ProjectUsersViewIncludedFunctionalScopeViewData>();
        }

        /// <summary>
        /// Yields only non-null ids, in the order own EntityId, DatabaseUserId, UserId,
        /// ParentOrganizationId; an entry with just EntityId and UserId set yields exactly those
        /// two.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null){ yield return EntityId; }
            if (DatabaseUserId != null){ yield return DatabaseUserId; }
            if (UserId != null){ yield return UserId; }
            if (ParentOrganizationId != null){ yield return ParentOrganizationId; }
        }

        #endregion
    
        #region Public CurrentUserCanEditAvailabilities

        /// <summary>
        /// Has a public validated setter, but it is not among the values CopyToViewData writes
        /// back.
        /// </summary>
        public bool CurrentUserCanEditAvailabilities
        {
            get
            {
                return _currentUserCanEditAvailabilities;
            }
            set
            {
                if (_currentUserCanEditAvailabilities != value)
                {
                    var oldValue = _currentUserCanEditAvailabilities;
                    _currentUserCanEditAvailabilities = value;
                    Validate();
                    FirePropertyChanged("CurrentUserCanEditAvailabilities");
                }
            }
        }

        private void ValidateCurrentUserCanEditAvailabilities()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("CurrentUserCanEditAvailabilities", validationError);
        }

        #endregion
    
        #region Public IsCurrentUser

        /// <summary>
        /// Like CurrentUserCanEditAvailabilities, this flag is loaded and validated on change but
        /// not written back.
        /// </summary>
        public bool IsCurrentUser
        {
            get
            {
                return _isCurrentUser;
            }
            set
            {
                if (_isCurrentUser != value)
                {
                    var oldValue = _isCurrentUser;
                    _isCurrentUser = value;
                    Validate();
                    FirePropertyChanged("IsCurrentUser");
                }
            }
        }

        private void ValidateIsCurrentUser()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("IsCurrentUser", validationError);
        }

        #endregion
    
        #region Public IsProjectAdministrator

        /// <summary>
        /// One of the flags CopyToViewData writes back, so a change made here reaches the view
        /// data.
        /// </summary>
        public bool IsProjectAdministrator
        {
            get
            {
                return _isProjectAdministrator;
            }
            set
            {
                if (_isProjectAdministrator != value)
                {
                    var oldValue = _isProjectAdministrator;
                    _isProjectAdministrator = value;
                    Validate();
                    FirePropertyChanged("IsProjectAdministrator");
                }
            }
        }

        private void ValidateIsProjectAdministrator()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("IsProjectAdministrator", validationError);
        }

        #endregion
    
        #region Public DatabaseUserLogin

        public string DatabaseUserLogin
        {
            get
            {
                return _databaseUserLogin;
            }
            // The internal setter only stores and notifies, with no Validate pass, and the value
            // is not written back, so outside this assembly the login is read-only.
            internal set
            {
                if (_databaseUserLogin != value)
                {
                    _databaseUserLogin = value;
                    FirePropertyChanged("DatabaseUserLogin");
                }
            }
        }

        /// <summary>
        /// Validate still calls this on every pass, even though the setter itself never triggers
        /// validation.
        /// </summary>
        private void ValidateDatabaseUserLogin()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("DatabaseUserLogin", validationError);
        }

        #endregion
    
        #region Public DatabaseUserFullName

        public string DatabaseUserFullName
        {
            get
            {
                return _databaseUserFullName;
            }
            internal set
            {
                if (_databaseUserFullName != value)
                {
                    _databaseUserFullName = value;
                    FirePropertyChanged("DatabaseUserFullName");
                }
            }
        }

        private void ValidateDatabaseUserFullName()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("DatabaseUserFullName", validationError);
        }

        #endregion
    
        #region Public DatabaseUserId

        /// <summary>
        /// Unlike the other id properties, this one has a public setter that runs Validate, and it
        /// is written back by CopyToViewData.
        /// </summary>
        public EntityId DatabaseUserId
        {
            get
            {
                return _databaseUserId;
            }
            set
            {
                // The new value is always stored, even when it equals the old one ignoring
                // version, so a newer version of the same entity replaces the older one silently.
                var oldValue = _databaseUserId;
                _databaseUserId = value;
                // Because this precedes the change check, Validate runs on every assignment here,
                // including ones that turn out to be unchanged.
                Validate();
                // Notifies when the id goes from null to a value, or when a non-null old id is not
                // equal to the new one ignoring version; null to null raises nothing, and a newer
                // version of the same entity is stored without a notification.
                if (oldValue == null && _databaseUserId != null || 
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }

        private void ValidateDatabaseUserId()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("DatabaseUserId", validationError);
        }

        #endregion
    
        #region Public UserId

        /// <summary>
        /// Assigned only from CopyFromViewData and without a Validate pass; it is also the only id
        /// GetDevianceCommandContextEntityIds yields.
        /// </summary>
        public EntityId UserId
        {
            get
            {
                return _userId;
            }
            private set
            {
                var oldValue = _userId;
                _userId = value;
                // Same change rule as DatabaseUserId: version-only differences are stored without
                // a notification.
                if (oldValue == null && _userId != null || 
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_userId))
                {
                    FirePropertyChanged("UserId");
                }
            }
        }

        private void ValidateUserId()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("UserId", validationError);
        }

        #endregion
        
        #region Public ParentOrganization

        /// <summary>
        /// Internal setter without validation, and not written back, so the name serves as display
        /// data loaded from the view data.
        /// </summary>
        public string ParentOrganizationName
        {
            get
            {
                return _parentOrganizationName;
            }
            internal set
            {
                if (_parentOrganizationName != value)
                {
                    _parentOrganizationName = value;
                    FirePropertyChanged("ParentOrganizationName");
                }
            }
        }

        private void ValidateParentOrganizationName()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("ParentOrganizationName", validationError);
        }

        #endregion
    
        #region Public IsActive

        /// <summary>
        /// Public validated flag that CopyToViewData writes back.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (_isActive != value)
                {
                    var oldValue = _isActive;
                    _isActive = value;
                    Validate();
                    FirePropertyChanged("IsActive");
                }
            }
        }

        private void ValidateIsActive()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("IsActive", validationError);
        }

        #endregion
    
        #region Public ParentOrganizationId

        public EntityId ParentOrganizationId
        {
            get
            {
                return _parentOrganizationId;
            }
            // Stores every assignment and notifies only under the version-ignoring comparison, but
            // unlike DatabaseUserId it never runs Validate.
            internal set
            {
                var oldValue = _parentOrganizationId;
                _parentOrganizationId = value;
                if (oldValue == null && _parentOrganizationId != null || 
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_parentOrganizationId))
                {
                    FirePropertyChanged("ParentOrganizationId");
                }
            }
        }

        private void ValidateParentOrganizationId()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("ParentOrganizationId", validationError);
        }

        #endregion

        #region Public FunctionalScopeAssignments

        /// <summary>
        /// Assigned once in the constructor; the private setter keeps callers from swapping the
        /// view for another collection.
        /// </summary>
        public ReadOnlyObservableCollection<ProjectUserFunctionalScopeAssignmentViewModel> FunctionalScopeAssignments
        {
            get; private set;
        }

        /// <summary>
        ///  Creates a new item in the FunctionalScopeAssignments collection.
        /// </summary>
        /// <param name="localInitialization">Indicates whether the new item is initialized locally or initialized from service</param>
        /// <remarks>
        /// If localInitialization is true the new entity will not be sent or deviated to the service. The application is responsible
        /// for performing necessary initialization of the created item since the item will not be deviated to the service. The
        /// EntityId and ParentModel will be initialized by the framework and can be accessed anytime after completion. 
        /// </remarks>
        public ProjectUserFunctionalScopeAssignmentViewModel CreateItemInFunctionalScopeAssignments(bool localInitialization)
        {
            ProjectUserFunctionalScopeAssignmentViewModel newItem;
            // The flag chooses between local setup with no service round trip and initialization
            // through ViewModelService.
            if (localInitialization)
            {
                newItem = new ProjectUserFunctionalScopeAssignmentViewModel();
                // InitNew receives this entry's own EntityId and the entry itself, tying the local
                // item to its parent.
                newItem.InitNew(EntityId, this);
            }
            else
            {
                // The service path initializes the item through ViewModelService with this entry
                // as parent.
                newItem = ViewModelService.InitViewModel<ProjectUserFunctionalScopeAssignmentViewModel>(this, 0);
            }
            // Both paths add the item only after it is initialized, so the returned item is
            // already in the collection and visible through FunctionalScopeAssignments.
            _functionalScopeAssignments.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// The removal shows through the read-only view and in later GetChildren and CopyToViewData
        /// results.
        /// </summary>
        public void RemoveItemFromFunctionalScopeAssignments(ProjectUserFunctionalScopeAssignmentViewModel item)
        {
            _functionalScopeAssignments.Remove(item);
        }

        /// <summary>
        /// Deviance commands take their context from UserId alone, not from this entry's EntityId
        /// or the other ids that GetObservedEntityIds reports.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return UserId;
        }

        /// <summary>
        /// Validate calls this on every pass, but it sets null, so the collection contents never
        /// produce a validation error.
        /// </summary>
        private void ValidateFunctionalScopeAssignments()
        {
            string validationError = null; // no validation by composition
            SetValidationError("FunctionalScopeAssignments", validationError);
        }
        #endregion

        #region Child view model handling

        /// <summary>
        /// Appends both child collections after whatever the base class reports, so traversals
        /// reach the functional scope assignments and then the included ones.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> allChildren = base.GetChildren();
            allChildren.AddRange(_functionalScopeAssignments.Cast<ViewModel>());
            allChildren.AddRange(_includedFunctionalScopeAssignments.Cast<ViewModel>());
            return allChildren;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name strings have to match the public collection names exactly; any
            // other name falls through to the base class.
            if (propertyName == "FunctionalScopeAssignments")
            {
                _functionalScopeAssignments.Add((ProjectUserFunctionalScopeAssignmentViewModel)childViewModel);
            }
            else if (propertyName == "IncludedFunctionalScopeAssignments")
            {
                _includedFunctionalScopeAssignments.Add((ProjectUsersViewIncludedFunctionalScopeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs after the add on every branch, including the base fallback, so each child
            // passed here ends up with this entry as its parent.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region Public IncludedFunctionalScopeAssignments

        /// <summary>
        /// Assigned once in the constructor as a live read-only view of the private included
        /// collection.
        /// </summary>
        public ReadOnlyObservableCollection<ProjectUsersViewIncludedFunctionalScopeViewModel> IncludedFunctionalScopeAssignments
        {
            get; private set;
        }

        /// <summary>
        ///  Creates a new item in the IncludedFunctionalScopeAssignments collection.
        /// </summary>
        /// <param name="localInitialization">Indicates whether the new item is initialized locally or initialized from service</param>
        /// <remarks>
        /// If localInitialization is true the new entity will not be sent or deviated to the service. The application is responsible
        /// for performing necessary initialization of the created item since the item will not be deviated to the service. The
        /// EntityId and ParentModel will be initialized by the framework and can be accessed anytime after completion. 
        /// </remarks>
        public ProjectUsersViewIncludedFunctionalScopeViewModel CreateItemInIncludedFunctionalScopeAssignments(bool localInitialization)
        {
            ProjectUsersViewIncludedFunctionalScopeViewModel newItem;
            if (localInitialization)
            {
                newItem = new ProjectUsersViewIncludedFunctionalScopeViewModel();
                // As for FunctionalScopeAssignments, the local item gets this entry's EntityId and
                // the entry as parent.
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ProjectUsersViewIncludedFunctionalScopeViewModel>(this, 0);
            }
            // Added only after initialization on either path, so callers get an item already
            // visible through IncludedFunctionalScopeAssignments.
            _includedFunctionalScopeAssignments.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Removes from the private collection, which the read-only view, GetChildren and
        /// CopyToViewData all observe.
        /// </summary>
        public void RemoveItemFromIncludedFunctionalScopeAssignments(ProjectUsersViewIncludedFunctionalScopeViewModel item)
        {
            _includedFunctionalScopeAssignments.Remove(item);
        }

        /// <summary>
        /// Validate calls this on every pass, but it sets null, so the included collection never
        /// produces a validation error.
        /// </summary>
        private void ValidateIncludedFunctionalScopeAssignments()
        {
            string validationError = null; // no validation by composition
            SetValidationError("IncludedFunctionalScopeAssignments", validationError);
        }
        #endregion
    
        #region Public DatabaseUserIsDisabled

        /// <summary>
        /// Distinct from IsDisabled: this flag is read-only outside the assembly, skips validation
        /// and is not written back, while IsDisabled has a public validated setter and is returned
        /// by CopyToViewData.
        /// </summary>
        public bool DatabaseUserIsDisabled
        {
            get
            {
                return _databaseUserIsDisabled;
            }
            internal set
            {
                if (_databaseUserIsDisabled != value)
                {
                    _databaseUserIsDisabled = value;
                    FirePropertyChanged("DatabaseUserIsDisabled");
                }
            }
        }

        private void ValidateDatabaseUserIsDisabled()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("DatabaseUserIsDisabled", validationError);
        }

        #endregion
    
        #region Public DatabaseUserEMail

        public string DatabaseUserEMail
        {
            get
            {
                return _databaseUserEMail;
            }
            // Unlike login and full name, the e-mail has a public validated setter and is written
            // back; the string comparison is ordinal, so a change in letter case alone counts as a
            // change and notifies.
            set
            {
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
        /// Last validator in the Validate sequence; like the others it clears the error by passing
        /// null.
        /// </summary>
        private void ValidateDatabaseUserEMail()
        {
            string validationError = null; // no validation by a field with default value
            SetValidationError("DatabaseUserEMail", validationError);
        }

        #endregion
    
    }
}
