/*
 * Holds the dialog state for two employee permission flags and the database user they apply to,
 * and copies these three values to and from an EmployeeDataAuthorizationDialogData.
 * CopyFromViewData pushes each value through its property setter, so each change runs Validate and
 * then raises a property-changed notification, one property at a time. CopyToViewData writes the
 * same three values back. GetObservedEntityIds reports the model's own EntityId and the selected
 * database user id, each only when it is not null.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Model responsible for the employee data authorization with reference to database user
    /// </summary>
    [ViewModel(typeof(EmployeeDataAuthorizationDialogData))]
    public class EmployeeDataAuthorizationDialogModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Backing fields start as false, null and false until CopyFromViewData or a binding
        /// assigns them.
        /// </summary>
        private bool _canAccessEmployeePresence;
        private EntityId _authorizedForDatabaseUserId;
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
                // Only a real change runs Validate and notifies, so assigning the current value
                // again does nothing.
                if (_canAccessEmployeePresence != value)
                {
                    _ = _canAccessEmployeePresence;
                    _canAccessEmployeePresence = value;
                    // Validate runs before the notification, so handlers of this change already
                    // see the refreshed validation state.
                    Validate();
                    FirePropertyChanged("CanAccessEmployeePresence");
                }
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
                // Unlike the bool setters, this one stores the value and runs Validate on every
                // assignment; only the notification depends on whether the id changed.
                EntityId oldAuthorizedForDatabaseUserId = _authorizedForDatabaseUserId;
                _authorizedForDatabaseUserId = value;
                Validate();

                // Null-aware change test. Null to an id notifies, and an id to another id notifies
                // only when EqualsIgnoreVersion reports them different. Null to null stays silent.
                // When an id is replaced by null, that null is handed to EqualsIgnoreVersion, so
                // its handling of null decides whether a notification is raised.
                if (oldAuthorizedForDatabaseUserId == null && _authorizedForDatabaseUserId != null ||
                    oldAuthorizedForDatabaseUserId != null && !oldAuthorizedForDatabaseUserId.EqualsIgnoreVersion(_authorizedForDatabaseUserId))
                {
                    FirePropertyChanged("AuthorizedForDatabaseUserId");
                }
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// See also class summary
        /// </summary>
        public EmployeeDataAuthorizationDialogModel()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates the updatable properties of this ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Runs all three checks whenever any one property changes. Each check passes a null
            // error for its own property name.
            ValidateCanAccessEmployeePresence();
            ValidateAuthorizedForDatabaseUserId();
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
        /// Validates AuthorizedForDatabaseUserId
        /// </summary>
        private void ValidateAuthorizedForDatabaseUserId()
        {
            string validationError = null;
            SetValidationError("AuthorizedForDatabaseUserId", validationError);
        }

        /// <summary>
        /// Copies data from the ViewData to the ViewModel.
        /// </summary>
        /// <param name="viewData">ViewData to be copied</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A ViewData of any other type throws InvalidCastException here. The assignments below
            // go through the setters in order, so when the first change is announced, the later
            // properties still hold their previous values.
            EmployeeDataAuthorizationDialogData employeeDataAuthorizationDialogData = (EmployeeDataAuthorizationDialogData)viewData;

            CanAccessEmployeePresence = employeeDataAuthorizationDialogData.CanAccessEmployeePresence;
            AuthorizedForDatabaseUserId = employeeDataAuthorizationDialogData.AuthorizedForDatabaseUserId;
            CanEditEmployeeCalendar = employeeDataAuthorizationDialogData.CanEditEmployeeCalendar;
        }

        /// <summary>
        /// Copies ViewModel data to the ViewData.
        /// </summary>
        /// <param name="viewData">The target viewData</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes all three values back, so this dialog model round-trips the same set it
            // reads.
            EmployeeDataAuthorizationDialogData employeeDataAuthorizationDialogData = (EmployeeDataAuthorizationDialogData)viewData;

            employeeDataAuthorizationDialogData.CanAccessEmployeePresence = CanAccessEmployeePresence;
            employeeDataAuthorizationDialogData.AuthorizedForDatabaseUserId = AuthorizedForDatabaseUserId;
            employeeDataAuthorizationDialogData.CanEditEmployeeCalendar = CanEditEmployeeCalendar;
        }

        /// <summary>
        /// Gets the observed ids of the ViewModel.
        /// </summary>
        /// <returns>Observed ids</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the model's own id first, then the selected user id, skipping whichever is
            // null. The sequence can therefore hold zero, one or two entries.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (AuthorizedForDatabaseUserId != null)
            {
                yield return AuthorizedForDatabaseUserId;
            }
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
                // Same pattern as CanAccessEmployeePresence: an unchanged value is ignored, and a
                // change validates before it notifies.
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
