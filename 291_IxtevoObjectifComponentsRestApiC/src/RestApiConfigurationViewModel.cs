/*
 * Edits one REST API configuration: connection data (application, login, URL), a serialized
 * additional configuration, and the target package, query and directory product that choose what
 * is synchronized, each held as a name plus an EntityId. CopyFromViewData loads every field
 * through its setter, replaces a blank application name with a default, and then derives Projects
 * by parsing AdditionalConfiguration. CopyToViewData writes every field back except Projects,
 * which lives only in the view model. Every setter runs the whole Validate chain before notifying.
 * IsConfigurationValid and SourceQueryName are computed, and their change notifications are raised
 * by the setters of the fields they read.
 */
#pragma warning disable 0649

using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

using System.Diagnostics.CodeAnalysis;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    [ViewModel(typeof(RestApiConfigurationViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class RestApiConfigurationViewModel : ValidatingViewModel  
    {
        
        private string _application;
        
        private string _login;
        
        private string _url;
        
        private string _additionalConfiguration;
        
        private string _name;
        
        private string _targetPackageName;
        
        private EntityId _targetPackageId;

        private string _projects;
        
        private string _queryInstanceName;
        
        private string _hierarchicalQueryName;
        
        private string _directoryProductName;
        
        private EntityId _queryInstanceId;
        
        private EntityId _hierarchicalQueryId;
        
        private EntityId _directoryProductId;

        private bool _isAttachmentSynchronizationEnabled;

        /// <summary>
        /// Returns true if the configuration provided by the user is valid
        /// </summary>
        public bool IsConfigurationValid => !string.IsNullOrEmpty(Projects);


        public string Application
        {
            get => _application;
            set
            {
                // An equal value returns without validating or notifying. The != test on strings
                // is ordinal and case-sensitive, so "abc" replacing "ABC" counts as a change.
                if (_application != value)
                {
                    string oldValue = _application;
                    _application = value;
                    Validate();
                    FirePropertyChanged("Application");
                }
            }
        }

        /// <summary>
        /// The login used to login the api.
        /// </summary>
        public string Login
        {
            // Login follows the same guard, store, validate, notify order as the other string
            // setters.
            get => _login;
            set
            {
                if (_login != value)
                {
                    string oldValue = _login;
                    _login = value;
                    Validate();
                    FirePropertyChanged("Login");
                }
            }
        }
        
        /// <summary>
        /// The url used to reach the rest api
        /// </summary>
        public string Url
        {
            get => _url;
            set
            {
                if (_url != value)
                {
                    string oldValue = _url;
                    _url = value;
                    Validate();
                    FirePropertyChanged("Url");
                }
            }
        }

        /// <summary>
        /// Additional configuration based on the chosen application, stored as a serialized string.
        /// It holds the projects from which issues are downloaded.
        /// </summary>
        public string AdditionalConfiguration
        {
            get => _additionalConfiguration;
            set
            {
                if (_additionalConfiguration != value)
                {
                    string oldValue = _additionalConfiguration;
                    _additionalConfiguration = value;
                    Validate();
                    FirePropertyChanged("AdditionalConfiguration");
                }
            }
        }

        /// <summary>
        /// Stores the final value of the projects from which issues will be downloaded.
        /// If no projects are configured null is returned.
        /// </summary>
        public string Projects
        {
            get => _projects;
            set
            {
                if (_projects != value)
                {
                    string oldValue = _projects;
                    _projects = value;
                    // IsConfigurationValid reads only Projects, so its notification is raised
                    // here. For example, going from null to "ABC" flips it from false to true, and
                    // going back to "" flips it to false.
                    FirePropertyChanged("IsConfigurationValid");
                    Validate();
                    FirePropertyChanged("Projects");
                }
            }
        }

        
        /// <summary>
        /// The name of the rest api configuration
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// The name of the package target package into which the issues are synchronized
        /// </summary>
        public string TargetPackageName
        {
            get => _targetPackageName;
            set
            {
                if (_targetPackageName != value)
                {
                    string oldValue = _targetPackageName;
                    _targetPackageName = value;
                    Validate();
                    FirePropertyChanged("TargetPackageName");
                }
            }
        }
        
        /// <summary>
        /// The id of the package target package into which the issues are synchronized
        /// </summary>
        public EntityId TargetPackageId
        {
            get => _targetPackageId;
            set
            {
                // Unlike the string setters, the id setters always store and validate, even when
                // the value is equal; only the notification is guarded.
                var oldValue = _targetPackageId;
                _targetPackageId = value;
                Validate();
                // Null to an id notifies, and null to null does not. Between two ids it notifies
                // only when EqualsIgnoreVersion reports a difference, so a change in version alone
                // is stored without a notification. Going from an id to null depends on what
                // EqualsIgnoreVersion returns for a null argument.
                if ((oldValue == null && _targetPackageId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetPackageId)))
                {
                    FirePropertyChanged("TargetPackageId");
                }
            }
        }
        
        public RestApiConfigurationViewModel()
        {
        }

        /// <summary>
        /// Runs all fifteen per-property checks in a fixed order. Each check sets a null error, so
        /// every property ends with its error cleared.
        /// </summary>
        protected override void Validate()
        {
            ValidateApplication();
            ValidateLogin();
            ValidateUrl();
            ValidateAdditionalConfiguration();
            ValidateName();
            ValidateTargetPackageName();
            ValidateTargetPackageId();
            ValidateProjects();
            ValidateQueryInstanceName();
            ValidateHierarchicalQueryName();
            ValidateDirectoryProductName();
            ValidateQueryInstanceId();
            ValidateHierarchicalQueryId();
            ValidateDirectoryProductId();
            ValidateIsAttachmentSynchronizationEnabled();
        }

        
		private void ValidateApplication()
		{
			string validationError = null;
			SetValidationError("Application", validationError);
		}
		
		private void ValidateLogin()
		{
			string validationError = null;
			SetValidationError("Login", validationError);
		}
		
		private void ValidateUrl()
		{
			string validationError = null;
			SetValidationError("Url", validationError);
		}
		
		private void ValidateAdditionalConfiguration()
		{
			string validationError = null;
			SetValidationError("AdditionalConfiguration", validationError);
		}
		
		private void ValidateName()
		{
			string validationError = null;
			SetValidationError("Name", validationError);
		}
		
		private void ValidateTargetPackageName()
		{
			string validationError = null;
			SetValidationError("TargetPackageName", validationError);
		}
		
		private void ValidateTargetPackageId()
		{
			string validationError = null;
			SetValidationError("TargetPackageId", validationError);
		}

        /// <summary>
        /// Every assignment goes through a setter, so loading fires validation and a notification
        /// for each value that differs. The four id setters validate even when the value is
        /// unchanged.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RestApiConfigurationViewData restApiConfigurationData = (RestApiConfigurationViewData)viewData;

            Application = restApiConfigurationData.Application;
            Login = restApiConfigurationData.Login;
            Url = restApiConfigurationData.Url;
            AdditionalConfiguration = restApiConfigurationData.AdditionalConfiguration;
            Name = restApiConfigurationData.Name;
            TargetPackageName = restApiConfigurationData.TargetPackageName;
            TargetPackageId = restApiConfigurationData.TargetPackageId;
            QueryInstanceName = restApiConfigurationData.QueryInstanceName;
            HierarchicalQueryName = restApiConfigurationData.HierarchicalQueryName;
            DirectoryProductName = restApiConfigurationData.DirectoryProductName;
            QueryInstanceId = restApiConfigurationData.QueryInstanceId;
            HierarchicalQueryId = restApiConfigurationData.HierarchicalQueryId;
            DirectoryProductId = restApiConfigurationData.DirectoryProductId;
            IsAttachmentSynchronizationEnabled = restApiConfigurationData.IsAttachmentSynchronizationEnabled;

            // The default applies only when the loaded name is null, empty or whitespace, such as
            // "  ". The replacement is what CopyToViewData later writes back.
            if (string.IsNullOrWhiteSpace(Application))
            {
                Application = "Jira";
            }
            // Projects is derived last because InitProjects reads AdditionalConfiguration, which
            // must already be loaded.
            InitProjects();
        }

        /// <summary>
        /// Projects is cleared first, so a value from an earlier load never survives. A blank
        /// AdditionalConfiguration or a null parse result leaves it null, and IsConfigurationValid
        /// becomes false. Otherwise it takes ProjectName from the parsed configuration.
        /// </summary>
        private void InitProjects()
        {
            Projects = null;
            if (string.IsNullOrWhiteSpace(AdditionalConfiguration))
            {
                return;
            }

            var jiraConfiguration = AdditionalRestApiConfiguration
                .CreateFromSerializedString(AdditionalConfiguration);
            // A null parse result leaves Projects null.
            if (jiraConfiguration == null)
            {
                return;
            }
            Projects = jiraConfiguration.ProjectName;
        }

        /// <summary>
        /// Projects and SourceQueryName are not written back; the project list reaches the view
        /// data only inside AdditionalConfiguration.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
            {
                RestApiConfigurationViewData restApiConfigurationData = (RestApiConfigurationViewData)viewData;

                restApiConfigurationData.Application = Application;
                restApiConfigurationData.Login = Login;
                restApiConfigurationData.Url = Url;
                restApiConfigurationData.AdditionalConfiguration = AdditionalConfiguration;
                restApiConfigurationData.Name = Name;
                restApiConfigurationData.TargetPackageName = TargetPackageName;
                restApiConfigurationData.TargetPackageId = TargetPackageId;
                restApiConfigurationData.QueryInstanceName = QueryInstanceName;
                restApiConfigurationData.HierarchicalQueryName = HierarchicalQueryName;
                restApiConfigurationData.DirectoryProductName = DirectoryProductName;
                restApiConfigurationData.QueryInstanceId = QueryInstanceId;
                restApiConfigurationData.HierarchicalQueryId = HierarchicalQueryId;
                restApiConfigurationData.DirectoryProductId = DirectoryProductId;
                restApiConfigurationData.IsAttachmentSynchronizationEnabled = IsAttachmentSynchronizationEnabled;
            }

        /// <summary>
        /// The hierarchical query name wins when it is non-empty; otherwise the query instance name
        /// is used. For example, hierarchical "" with instance "Q1" gives "Q1", and both null gives
        /// null.
        /// </summary>
        public string SourceQueryName =>
            !string.IsNullOrEmpty(_hierarchicalQueryName)
                ? _hierarchicalQueryName
                : _queryInstanceName;

        /// <summary>
        /// Yields each non-null id in a fixed order: own entity, target package, query instance,
        /// hierarchical query, then directory product. Null ids are skipped, so the sequence can be
        /// empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (TargetPackageId != null)
            {
                yield return TargetPackageId;
            }

            if (QueryInstanceId != null)
            {
                yield return QueryInstanceId;
            }

            if (HierarchicalQueryId != null)
            {
                yield return HierarchicalQueryId;
            }

            if (DirectoryProductId != null)
            {
                yield return DirectoryProductId;
            }
        }

        /// <summary>
        /// nameof keeps this error key in step with a rename of Projects; the other checks use
        /// literals that must match their property names by hand.
        /// </summary>
        private void ValidateProjects()
        {
            string validationError = null;
            SetValidationError(nameof(Projects), validationError);
        }

        private void ValidateQueryInstanceName()
        {
            string validationError = null;
            SetValidationError("QueryInstanceName", validationError);
        }

        /// <summary>
        /// The name of the query to use to synchronize
        /// </summary>
        public string QueryInstanceName
        {
            get => _queryInstanceName;
            set
            {
                if (_queryInstanceName != value)
                {
                    string oldValue = _queryInstanceName;
                    _queryInstanceName = value;
                    // Both query name setters raise SourceQueryName before validating, since its
                    // value is derived from these two fields.
                    FirePropertyChanged(nameof(SourceQueryName));
                    Validate();
                    FirePropertyChanged("QueryInstanceName");
                }
            }
        }

        private void ValidateHierarchicalQueryName()
        {
            string validationError = null;
            SetValidationError("HierarchicalQueryName", validationError);
        }

        /// <summary>
        /// The name of the query to use to synchronize
        /// </summary>
        public string HierarchicalQueryName
        {
            get => _hierarchicalQueryName;
            set
            {
                if (_hierarchicalQueryName != value)
                {
                    string oldValue = _hierarchicalQueryName;
                    _hierarchicalQueryName = value;
                    FirePropertyChanged(nameof(SourceQueryName));
                    Validate();
                    FirePropertyChanged("HierarchicalQueryName");
                }
            }
        }

        private void ValidateDirectoryProductName()
        {
            string validationError = null;
            SetValidationError("DirectoryProductName", validationError);
        }

        /// <summary>
        /// The name of the directory product containing issues to synchronize
        /// </summary>
        public string DirectoryProductName
        {
            get => _directoryProductName;
            set
            {
                if (_directoryProductName != value)
                {
                    string oldValue = _directoryProductName;
                    _directoryProductName = value;
                    Validate();
                    FirePropertyChanged("DirectoryProductName");
                }
            }
        }

        private void ValidateQueryInstanceId()
        {
            string validationError = null;
            SetValidationError("QueryInstanceId", validationError);
        }

        /// <summary>
        /// The id of the query to use to synchronize
        /// </summary>
        public EntityId QueryInstanceId
        {
            get => _queryInstanceId;
            set
            {
                // Same rule as TargetPackageId: the value is always stored and validated, and the
                // notification is skipped for equal ids or ids that differ only in version.
                var oldValue = _queryInstanceId;
                _queryInstanceId = value;
                Validate();
                if ((oldValue == null && _queryInstanceId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_queryInstanceId)))
                {
                    FirePropertyChanged("QueryInstanceId");
                }
            }
        }

        private void ValidateHierarchicalQueryId()
        {
            string validationError = null;
            SetValidationError("HierarchicalQueryId", validationError);
        }

        /// <summary>
        /// The id of the query to use to synchronize
        /// </summary>
        public EntityId HierarchicalQueryId
        {
            get => _hierarchicalQueryId;
            set
            {
                // Same store-always, notify-on-change rule as the other id setters.
                var oldValue = _hierarchicalQueryId;
                _hierarchicalQueryId = value;
                Validate();
                if ((oldValue == null && _hierarchicalQueryId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_hierarchicalQueryId)))
                {
                    FirePropertyChanged("HierarchicalQueryId");
                }
            }
        }

        private void ValidateDirectoryProductId()
        {
            string validationError = null;
            SetValidationError("DirectoryProductId", validationError);
        }

        /// <summary>
        /// The id of the directory product containing issues to synchronize
        /// </summary>
        public EntityId DirectoryProductId
        {
            get => _directoryProductId;
            set
            {
                // Same store-always, notify-on-change rule as the other id setters.
                var oldValue = _directoryProductId;
                _directoryProductId = value;
                Validate();
                if ((oldValue == null && _directoryProductId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_directoryProductId)))
                {
                    FirePropertyChanged("DirectoryProductId");
                }
            }
        }

        /// <summary>
        /// Whether the synchronization of attachments is enabled
        /// </summary>
        public bool IsAttachmentSynchronizationEnabled
        {
            get => _isAttachmentSynchronizationEnabled;
            set
            {
                // Equal values return early; otherwise the value is validated and then notified
                // like the string setters.
                if (_isAttachmentSynchronizationEnabled != value)
                {
                    bool oldValue = _isAttachmentSynchronizationEnabled;
                    _isAttachmentSynchronizationEnabled = value;
                    Validate();
                    FirePropertyChanged("IsAttachmentSynchronizationEnabled");
                }
            }
        }
		
		private void ValidateIsAttachmentSynchronizationEnabled()
		{
			string validationError = null;
			SetValidationError("IsAttachmentSynchronizationEnabled", validationError);
		}
    }
}
