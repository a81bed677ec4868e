/*
 * Carries the employee authorization settings shown in a view: two permission flags, an editable
 * "authorized for" database user id with that user's full name, and a separate
 * AuthorizedDatabaseUserId. The flags and the editable id have public setters that validate and
 * notify. AuthorizedDatabaseUserId and the full name have internal setters and are filled from
 * EmployeeDataAuthorizationViewData in CopyFromViewData. CopyToViewData returns only the three
 * publicly settable values. GetObservedEntityIds reports up to three ids: the model's own id and
 * both user ids when they are set.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// ViewModel responsible for storing the data of the identity settings.
    /// </summary>
    [ViewModel(typeof(EmployeeDataAuthorizationViewData))]
    public class EmployeeDataAuthorizationViewModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Fields default to false, null, null, null and false until CopyFromViewData assigns them.
        /// </summary>
        private bool _canAccessEmployeePresence;
        private EntityId _authorizedDatabaseUserId;
        private EntityId _authorizedForDatabaseUserId;
        private string _authorizedForDatabaseUserFullName;
        private bool _canEditEmployeeCalendar;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets CanAccessEmployeePresence
        /// </summary>
        public bool CanAccessEmployeePresence
        {
            get
            {
                return _canAccessEmployeePresence;
            }
            set
            {
                // Only a real change runs Validate and notifies. Validate comes first, so
                // listeners see updated validation state when they are told.
                if (_canAccessEmployeePresence != value)
                {
                    _ = _canAccessEmployeePresence;
                    _canAccessEmployeePresence = value;
                    Validate();
                    FirePropertyChanged("CanAccessEmployeePresence");
                }
            }
        }

        /// <summary>
        /// Gets AuthorizedDatabaseUserId
        /// </summary>
        public EntityId AuthorizedDatabaseUserId
        {
            get
            {
                return _authorizedDatabaseUserId;
            }
            // Settable only inside this assembly, as CopyFromViewData does. Unlike
            // AuthorizedForDatabaseUserId, this setter never runs Validate; it only notifies when
            // the id changes.
            internal set
            {
                EntityId oldAuthorizedDatabaseUserId = _authorizedDatabaseUserId;
                _authorizedDatabaseUserId = value;

                // Null to an id notifies, and null to null is silent. An old id is compared with
                // EqualsIgnoreVersion, which also receives the new value when that value is null.
                if (oldAuthorizedDatabaseUserId == null && _authorizedDatabaseUserId != null ||
                    oldAuthorizedDatabaseUserId != null && !oldAuthorizedDatabaseUserId.EqualsIgnoreVersion(_authorizedDatabaseUserId))
                {
                    FirePropertyChanged("AuthorizedDatabaseUserId");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// See also class summary
        /// </summary>
        public EmployeeDataAuthorizationViewModel()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates the updatable properties of this ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Runs five checks, including ones for the two internally set properties, on every
            // change of a validating setter. Each check passes a null error for its property name.
            ValidateCanAccessEmployeePresence();
            ValidateAuthorizedDatabaseUserId();
            ValidateAuthorizedForDatabaseUserId();
            ValidateAuthorizedForDatabaseUserFullName();
            ValidateCanEditEmployeeCalendar();
        }

        /// <summary>
        /// Validates CanAccessEmployeePresence.
        /// </summary>
        private void ValidateCanAccessEmployeePresence()
        {
            string validationError = null;
            SetValidationError("CanAccessEmployeePresence", validationError);
        }

        /// <summary>
        /// Validates AuthorizedDatabaseUserId
        /// </summary>
        private void ValidateAuthorizedDatabaseUserId()
        {
            string validationError = null;
            SetValidationError("AuthorizedDatabaseUserId", validationError);
        }

        /// <summary>
        /// Copies data from the ViewData to the ViewModel.
        /// </summary>
        /// <param name="viewData">ViewData to be copied</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException for any other ViewData type. The order matters to
            // listeners: AuthorizedForDatabaseUserId is announced before
            // AuthorizedForDatabaseUserFullName is assigned on the next line, so a handler of the
            // id change still reads the previous name.
            EmployeeDataAuthorizationViewData employeeDataAuthorizationViewData = (EmployeeDataAuthorizationViewData)viewData;

            CanAccessEmployeePresence = employeeDataAuthorizationViewData.CanAccessEmployeePresence;
            AuthorizedDatabaseUserId = employeeDataAuthorizationViewData.AuthorizedDatabaseUserId;
            AuthorizedForDatabaseUserId = employeeDataAuthorizationViewData.AuthorizedForDatabaseUserId;
            AuthorizedForDatabaseUserFullName = employeeDataAuthorizationViewData.AuthorizedForDatabaseUserFullName;
            CanEditEmployeeCalendar = employeeDataAuthorizationViewData.CanEditEmployeeCalendar;
        }

        /// <summary>
        /// Copies ViewModel data to the ViewData.
        /// </summary>
        /// <param name="viewData">The target viewData</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the three values with public setters are written here. The target's
            // AuthorizedDatabaseUserId and AuthorizedForDatabaseUserFullName are left as this
            // method finds them.
            EmployeeDataAuthorizationViewData employeeDataAuthorizationViewData = (EmployeeDataAuthorizationViewData)viewData;

            employeeDataAuthorizationViewData.CanAccessEmployeePresence = CanAccessEmployeePresence;
            employeeDataAuthorizationViewData.AuthorizedForDatabaseUserId = AuthorizedForDatabaseUserId;
            employeeDataAuthorizationViewData.CanEditEmployeeCalendar = CanEditEmployeeCalendar;
        }

        /// <summary>
        /// Gets the observed ids of the ViewModel.
        /// </summary>
        /// <returns>Observed ids</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the own id, then AuthorizedDatabaseUserId, then AuthorizedForDatabaseUserId,
            // skipping nulls. There is no de-duplication: when both user ids are the same, that id
            // is yielded twice.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (AuthorizedDatabaseUserId != null)
            {
                yield return AuthorizedDatabaseUserId;
            }

            if (AuthorizedForDatabaseUserId != null)
            {
                yield return AuthorizedForDatabaseUserId;
            }
        }

        /// <summary>
        /// Gets or sets AuthorizedForDatabaseUserId
        /// </summary>
        public EntityId AuthorizedForDatabaseUserId
        {
            get
            {
                return _authorizedForDatabaseUserId;
            }
            set
            {
                // The value is stored and Validate runs on every assignment, even an unchanged
                // one; only the notification is conditional.
                EntityId oldAuthorizedForDatabaseUserId = _authorizedForDatabaseUserId;
                _authorizedForDatabaseUserId = value;
                Validate();

                // Same null-aware test as AuthorizedDatabaseUserId. Null to an id notifies, null
                // to null does not, and otherwise EqualsIgnoreVersion decides.
                if (oldAuthorizedForDatabaseUserId == null && _authorizedForDatabaseUserId != null ||
                    oldAuthorizedForDatabaseUserId != null && !oldAuthorizedForDatabaseUserId.EqualsIgnoreVersion(_authorizedForDatabaseUserId))
                {
                    FirePropertyChanged("AuthorizedForDatabaseUserId");
                }
            }
        }

        /// <summary>
        /// Validates AuthorizedForDatabaseUserId
        /// </summary>
        private void ValidateAuthorizedForDatabaseUserId()
        {
            string validationError = null;
            SetValidationError("AuthorizedForDatabaseUserId", validationError);
        }

        /// <summary>
        /// Gets AuthorizedForDatabaseUserFullName
        /// </summary>
        public string AuthorizedForDatabaseUserFullName
        {
            get
            {
                return _authorizedForDatabaseUserFullName;
            }
            internal set
            {
                // String inequality compares content. An equal string from a different instance
                // raises nothing, while null to an empty string, or the reverse, does notify.
                if (_authorizedForDatabaseUserFullName != value)
                {
                    // No Validate call here, so changing only the name leaves validation state as
                    // it was.
                    _authorizedForDatabaseUserFullName = value;
                    FirePropertyChanged("AuthorizedForDatabaseUserFullName");
                }
            }
        }

        /// <summary>
        /// Validates AuthorizedForDatabaseUserFullName
        /// </summary>
        private void ValidateAuthorizedForDatabaseUserFullName()
        {
            string validationError = null;
            SetValidationError("AuthorizedForDatabaseUserFullName", validationError);
        }

        /// <summary>
        /// Gets or sets CanEditEmployeeCalendar
        /// </summary>
        public bool CanEditEmployeeCalendar
        {
            get
            {
                return _canEditEmployeeCalendar;
            }
            set
            {
                // Unchanged values are ignored; a change validates all properties before it
                // notifies.
                if (_canEditEmployeeCalendar != value)
                {
                    _ = _canEditEmployeeCalendar;
                    _canEditEmployeeCalendar = value;
                    Validate();
                    FirePropertyChanged("CanEditEmployeeCalendar");
                }
            }
        }

        /// <summary>
        /// Validates CanEditEmployeeCalendar
        /// </summary>
        private void ValidateCanEditEmployeeCalendar()
        {
            string validationError = null;
            SetValidationError("CanEditEmployeeCalendar", validationError);
        }

        #endregion
    }
}
