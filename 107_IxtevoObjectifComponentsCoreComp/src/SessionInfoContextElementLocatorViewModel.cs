/*
 * Carries the location of a context element as a project and an organization, each given by a
 * numeric id, a path and a uuid string, bound to SessionInfoContextElementLocatorViewData.
 * CopyFromViewData and CopyToViewData move all six values in both directions; the inbound copy
 * goes through the setters. Each setter compares, stores, runs Validate and then raises its change
 * notice. Validate refreshes six per-property entries. The model observes only its own EntityId.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections;
    using System.Collections.Generic;

    [ViewModel(typeof(SessionInfoContextElementLocatorViewData))]
    public class SessionInfoContextElementLocatorViewModel : ValidatingViewModel
    {
        #region Properties

        public long ProjectId
        {
            get { return _projectId; }
            set
            {
                // Numeric ids compare by value, so assigning the same number, including the
                // default 0, does nothing.
                if (_projectId != value)
                {
                    long oldValue = _projectId;
                    _projectId = value;
                    Validate();
                    FirePropertyChanged("ProjectId");
                }
            }
        }
        public string ProjectPath
        {
            get { return _projectPath; }
            set
            {
                // Strings compare by content, so an equal but separate string instance raises no
                // notice.
                if (_projectPath != value)
                {
                    string oldValue = _projectPath;
                    _projectPath = value;
                    Validate();
                    FirePropertyChanged("ProjectPath");
                }
            }
        }
        public long OrganizationId
        {
            get { return _organizationId; }
            set
            {
                if (_organizationId != value)
                {
                    long oldValue = _organizationId;
                    _organizationId = value;
                    Validate();
                    FirePropertyChanged("OrganizationId");
                }
            }
        }
        public string OrganizationPath
        {
            get { return _organizationPath; }
            set
            {
                // Follows the same compare, store, validate, notify order as the project path.
                if (_organizationPath != value)
                {
                    string oldValue = _organizationPath;
                    _organizationPath = value;
                    Validate();
                    FirePropertyChanged("OrganizationPath");
                }
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Any one property change re-runs all six checks, so every entry is refreshed together.
        /// </summary>
        protected override void Validate()
        {
            ValidateProjectId();
            ValidateProjectPath();
            ValidateOrganizationId();
            ValidateOrganizationPath();
            ValidateProjectUuid();
            ValidateOrganizationUuid();
        }

        /// <summary>
        /// Each check passes a null error for its property name, so none of these checks rejects a
        /// value.
        /// </summary>
        private void ValidateProjectId()
        {
            string validationError = null;
            SetValidationError("ProjectId", validationError);
        }

        private void ValidateProjectPath()
        {
            string validationError = null;
            SetValidationError("ProjectPath", validationError);
        }

        private void ValidateOrganizationId()
        {
            string validationError = null;
            SetValidationError("OrganizationId", validationError);
        }

        private void ValidateOrganizationPath()
        {
            string validationError = null;
            SetValidationError("OrganizationPath", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            SessionInfoContextElementLocatorViewData data = (SessionInfoContextElementLocatorViewData)viewData;

            // Each assignment that changes a value triggers Validate, so one load runs the full
            // set of checks up to six times; unchanged values skip it.
            ProjectId = data.ProjectId;
            ProjectPath = data.ProjectPath;
            OrganizationId = data.OrganizationId;
            OrganizationPath = data.OrganizationPath;
            ProjectUuid = data.ProjectUuid;
            OrganizationUuid = data.OrganizationUuid;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            SessionInfoContextElementLocatorViewData data = (SessionInfoContextElementLocatorViewData)viewData;

            // The outbound copy writes the current field values straight to the data without
            // validating them.
            data.ProjectId = ProjectId;
            data.ProjectPath = ProjectPath;
            data.OrganizationId = OrganizationId;
            data.OrganizationPath = OrganizationPath;
            data.ProjectUuid = ProjectUuid;
            data.OrganizationUuid = OrganizationUuid;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most the own id. The project and organization are held as plain numbers
            // and strings and are not observed as entities.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion Methods

        #region Fields

        /// <summary>
        /// Both numeric ids stay at the default 0 until data is copied in.
        /// </summary>
        private long _projectId;
        private string _projectPath;
        private long _organizationId;
        private string _organizationPath;
        private string _projectUuid;
        private string _organizationUuid;
        #endregion Fields

        #region Properties

        public string ProjectUuid
        {
            get { return _projectUuid; }
            set
            {
                // Uuids are strings compared by content, like the paths. Null and empty are
                // different values, so switching between them notifies.
                if (_projectUuid != value)
                {
                    string oldValue = _projectUuid;
                    _projectUuid = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectUuid));
                }
            }
        }
        #endregion Properties

        #region Methods

        private void ValidateProjectUuid()
        {
            string validationError = null;
            SetValidationError(nameof(ProjectUuid), validationError);
        }
        #endregion Methods

        #region Properties

        public string OrganizationUuid
        {
            get { return _organizationUuid; }
            set
            {
                if (_organizationUuid != value)
                {
                    string oldValue = _organizationUuid;
                    _organizationUuid = value;
                    Validate();
                    FirePropertyChanged(nameof(OrganizationUuid));
                }
            }
        }
        #endregion Properties

        #region Methods

        private void ValidateOrganizationUuid()
        {
            string validationError = null;
            SetValidationError(nameof(OrganizationUuid), validationError);
        }
        #endregion Methods
    }
}
