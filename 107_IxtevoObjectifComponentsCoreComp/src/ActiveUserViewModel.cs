/*
 * Holds the active user's e-mail, full name, database user id, administrator flag, export/import
 * rights and password-change flag as bindable properties. CopyFromViewData fills them from an
 * ActiveUserViewData through their setters. A changed value reruns the whole Validate pass and
 * then raises its change notification, except IsAdministrator, which only notifies. CopyToViewData
 * writes name, database user id, e-mail and the password flag back. The view model observes its
 * own id and the database user's id, and it exposes the base EntityId and InstanceId to
 * IActiveUser callers.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ActiveUserViewData))]
    public class ActiveUserViewModel : ValidatingViewModel, IActiveUser
    {
        public ActiveUserViewModel()
        {
        }

        /// <summary>
        /// Runs every per-property check in a fixed order. Each check passes null as the error for
        /// its property name, so one pass touches all six entries whichever property triggered it.
        /// </summary>
        protected override void Validate()
        {
            ValidateEMail();
            ValidateFullName();
            ValidateDatabaseUserId();
            ValidateIsAdministrator();
            ValidateExportImportRights();
            ValidateDatabaseUserPasswordHasToBeChangedAtNextLogin();
        }

        /// <summary>
        /// The cast has no type check, so a view data of another type throws InvalidCastException.
        /// A value equal to the current one is skipped by its setter. DatabaseUserId is the
        /// exception: its setter validates on every call.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActiveUserViewData vvm = (ActiveUserViewData)viewData;

            FullName = vvm.FullName;
            DatabaseUserId = vvm.DatabaseUserId;
            EMail = (vvm.EMail);
            IsAdministrator = vvm.IsAdministrator;
            ExportImportRights = vvm.ExportImportRights;
            DatabaseUserPasswordHasToBeChangedAtNextLogin = vvm.DatabaseUserPasswordHasToBeChangedAtNextLogin;
        }

        /// <summary>
        /// Only these four values are copied back into the view data, using the same hard cast as
        /// CopyFromViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ActiveUserViewData vvd = (ActiveUserViewData)viewData;

            vvd.FullName = FullName;
            vvd.DatabaseUserId = DatabaseUserId;
            vvd.EMail = EMail;
            vvd.DatabaseUserPasswordHasToBeChangedAtNextLogin = (DatabaseUserPasswordHasToBeChangedAtNextLogin);
        }

        /// <summary>
        /// Yields at most two ids, the view model's own EntityId first and then DatabaseUserId,
        /// skipping any that are null. With both null the sequence is empty.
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
        }

        private string _eMail;
        public string EMail
        {
            get { return _eMail; }
            set
            {
                // Strings compare by value, so assigning an equal string does nothing. A real
                // change is stored, Validate runs, and only then is the notification raised, so
                // listeners see validation already updated.
                if (_eMail != value)
                {
                    string oldValue = _eMail;
                    _eMail = value;
                    Validate();
                    FirePropertyChanged("EMail");
                }
            }
        }

        private string _fullName;
        public string FullName
        {
            get { return _fullName; }
            set
            {
                if (_fullName != value)
                {
                    string oldValue = _fullName;
                    _fullName = value;
                    Validate();
                    FirePropertyChanged("FullName");
                }
            }
        }

        private EntityId _databaseUserId = null;
        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            set
            {
                // Unlike the other setters, this one stores and validates on every call, even for
                // an identical id.
                EntityId oldValue = _databaseUserId;
                _databaseUserId = value;
                Validate();
                // Notifies only when the id really changed, ignoring version. Null to non-null
                // notifies and null to null does not. Replacing an id with the same id at another
                // version is stored silently. Non-null to null depends on what EqualsIgnoreVersion
                // returns for null.
                if ((oldValue == null && _databaseUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged(nameof(DatabaseUserId));
                }
            }
        }

        private void ValidateEMail()
        {
            string validationError = null;
            SetValidationError("EMail", validationError);
        }

        private void ValidateFullName()
        {
            string validationError = null;

            SetValidationError("FullName", validationError);
        }

        private void ValidateDatabaseUserId()
        {
            string validationError = null;

            SetValidationError("DatabaseUserId", validationError);
        }

        private bool _isAdministrator;
        public bool IsAdministrator
        {
            get { return _isAdministrator; }
            // The setter is internal and, unlike the other properties, does not call Validate; it
            // only notifies on an actual change.
            internal set
            {
                if (_isAdministrator != value)
                {
                    _isAdministrator = value;
                    FirePropertyChanged("IsAdministrator");
                }
            }
        }

        private void ValidateIsAdministrator()
        {
            string validationError = null;

            SetValidationError("IsAdministrator", validationError);
        }

        private ExportImportRights _exportImportRights;
        public ExportImportRights ExportImportRights
        {
            get { return _exportImportRights; }
            set
            {
                if (_exportImportRights != value)
                {
                    ExportImportRights oldValue = _exportImportRights;
                    _exportImportRights = value;
                    Validate();
                    FirePropertyChanged(nameof(ExportImportRights));
                }
            }
        }

        private void ValidateExportImportRights()
        {
            string validationError = null;
            SetValidationError("ExportImportRights", validationError);
        }

        private bool _databaseUserPasswordHasToBeChangedAtNextLogin;
        public bool DatabaseUserPasswordHasToBeChangedAtNextLogin
        {
            get { return _databaseUserPasswordHasToBeChangedAtNextLogin; }
            set
            {
                if (_databaseUserPasswordHasToBeChangedAtNextLogin != value)
                {
                    bool oldValue = _databaseUserPasswordHasToBeChangedAtNextLogin;
                    _databaseUserPasswordHasToBeChangedAtNextLogin = value;
                    Validate();
                    FirePropertyChanged(nameof(DatabaseUserPasswordHasToBeChangedAtNextLogin));
                }
            }
        }

        private void ValidateDatabaseUserPasswordHasToBeChangedAtNextLogin()
        {
            string validationError = null;
            SetValidationError("DatabaseUserPasswordHasToBeChangedAtNextLogin", validationError);
        }

        #region IActiveUser

        /// <summary>
        /// Explicit interface members forward to the base EntityId and InstanceId, so they are
        /// reachable only through an IActiveUser reference.
        /// </summary>
        EntityId IActiveUser.EntityId
        {
            get { return EntityId; }
        }

        long IActiveUser.InstanceId
        {
            get { return InstanceId; }
        }

        #endregion
    }
}
