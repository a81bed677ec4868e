/*
 * Mirrors one project group member's user record from the ProjectGroupMemberUserViewData type that
 * the ViewModel attribute binds to this class. CopyFromViewData pushes every incoming value
 * through the property setters. Each changed value raises its property-changed notification, and
 * the IsCurrentUser, RelativeAvailability and DatabaseUserId setters also rerun Validate.
 * CopyToViewData sends back only the two entity ids, so login, full name, availability and the
 * current-user flag flow inward only. The ids also feed GetObservedEntityIds.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(ProjectGroupMemberUserViewData))]
    public class ProjectGroupMemberUserViewModel : ValidatingViewModel
    {
        #region Fields

        private bool _isCurrentUser;
        private string _databaseUserLogin;
        private string _databaseUserFullName;
        private EntityId _databaseUserId;
        private EntityId _userId;
        private double _relativeAvailability;

        #endregion Fields

        #region Constructors

        public ProjectGroupMemberUserViewModel()
        {
        }

        #endregion Constructors

        #region Public Methods and Properties

        public override bool IsAutoRefreshDisabled
        {
            get { return true; }
        }

        /// <summary>
        /// Reads the same field as DatabaseUserFullName, so it holds whatever CopyFromViewData last
        /// wrote there.
        /// </summary>
        public string Name
        {
            get { return _databaseUserFullName; }
        }

        public bool IsCurrentUser
        {
            get { return _isCurrentUser; }
            // Validation and the notification run only when the flag actually flips, so copying
            // identical view data again raises nothing for this property.
            set
            {
                if (_isCurrentUser != value)
                {
                    if (_isCurrentUser != value)
                    {
                        _isCurrentUser = value;
                        Validate();
                        FirePropertyChanged("IsCurrentUser");
                    }
                }
            }
        }

        #endregion Public Methods and Properties

        #region Implementation of ViewModel

        /// <summary>
        /// Each validator records a null message under its own property name, so one call clears
        /// the entries for all six properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsCurrentUser();
            ValidateDatabaseUserLogin();
            ValidateDatabaseUserFullName();
            ValidateDatabaseUserId();
            ValidateUserId();
            ValidateRelativeAvailability();
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type. Values are assigned
        /// through the setters rather than the fields, which is what makes each differing value
        /// raise its change notification.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var projectGroupMemberUserViewData = (ProjectGroupMemberUserViewData)viewData;

            IsCurrentUser = projectGroupMemberUserViewData.IsCurrentUser;
            DatabaseUserLogin = projectGroupMemberUserViewData.DatabaseUserLogin;
            DatabaseUserFullName = projectGroupMemberUserViewData.DatabaseUserFullName;
            DatabaseUserId = projectGroupMemberUserViewData.DatabaseUserId;
            RelativeAvailability = projectGroupMemberUserViewData.RelativeAvailability;
            UserId = projectGroupMemberUserViewData.UserId;
        }

        /// <summary>
        /// Only the two ids are written to the target; its other members keep their previous
        /// values.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var projectGroupMemberUserViewData = (ProjectGroupMemberUserViewData)viewData;

            projectGroupMemberUserViewData.DatabaseUserId = DatabaseUserId;
            projectGroupMemberUserViewData.UserId = UserId;
        }

        /// <summary>
        /// Yields each non-null id in this order: the view model's own EntityId, then the database
        /// user, then the user. Null ids are skipped, so the sequence can be empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            if (EntityId != null)
                yield return EntityId;

            if (DatabaseUserId != null)
                yield return DatabaseUserId;

            if (UserId != null)
                yield return UserId;
        }

        public string DatabaseUserLogin
        {
            get { return _databaseUserLogin; }
            // Writes are limited to this assembly, and this setter runs no validation, unlike the
            // flag, availability and database-user-id setters.
            internal set
            {
                if (_databaseUserLogin != value)
                {
                    _databaseUserLogin = value;
                    FirePropertyChanged("DatabaseUserLogin");
                }
            }
        }

        public string DatabaseUserFullName
        {
            get { return _databaseUserFullName; }
            internal set
            {
                if (_databaseUserFullName != value)
                {
                    _databaseUserFullName = value;
                    FirePropertyChanged("DatabaseUserFullName");
                }
            }
        }

        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            // The field is stored and Validate runs on every assignment, but the notification
            // depends on EqualsIgnoreVersion. For example, replacing an id with the same id at a
            // newer version stores the new value without notifying, while a change from null to an
            // id, or to a different id, raises DatabaseUserId.
            set
            {
                var oldValue = _databaseUserId;

                _databaseUserId = value;

                Validate();

                if ((oldValue == null && _databaseUserId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }

        public EntityId UserId
        {
            get { return _userId; }
            // Uses the same version-insensitive comparison as DatabaseUserId but calls no
            // Validate. Because the setter is private, only CopyFromViewData assigns it.
            private set
            {
                var oldValue = _userId;

                _userId = value;

                if ((oldValue == null && _userId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_userId)))
                {
                    FirePropertyChanged("UserId");
                }
            }
        }

        #region Validation

        private void ValidateDatabaseUserLogin()
        {
            SetValidationError("DatabaseUserLogin", null);
        }

        private void ValidateDatabaseUserFullName()
        {
            SetValidationError("DatabaseUserFullName", null);
        }

        private void ValidateDatabaseUserId()
        {
            SetValidationError("DatabaseUserId", null);
        }

        private void ValidateUserId()
        {
            SetValidationError("UserId", null);
        }

        #endregion Validation

        #region Validation

        private void ValidateIsCurrentUser()
        {
            string errorMessage = null;
            SetValidationError("IsCurrentUser", errorMessage);
        }

        #endregion Validation

        #region Properties

        public double RelativeAvailability
        {
            get { return _relativeAvailability; }
            // The doubles are compared with exact inequality, so even 0.5 against 0.50000001
            // counts as a change and triggers Validate and the notification.
            set
            {
                if (_relativeAvailability != value)
                {
                    if (_relativeAvailability != value)
                    {
                        _relativeAvailability = value;
                        Validate();
                        FirePropertyChanged("RelativeAvailability");
                    }
                }
            }
        }

        #endregion Properties

        #region Validation

        /// <summary>
        /// Runs through Validate whenever any of the flag, availability or database-user-id setters
        /// accepts a new value.
        /// </summary>
        private void ValidateRelativeAvailability()
        {
            string errorMessage = null;
            SetValidationError("RelativeAvailability", errorMessage);
        }

        #endregion Validation

        #endregion Implementation of ViewModel
    }
}
