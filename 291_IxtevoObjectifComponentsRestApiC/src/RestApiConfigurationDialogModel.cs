/*
 * Backs a dialog that edits a REST API connection. CopyFromViewData loads the fields from
 * RestApiConfigurationDialogData, the view edits them through change-notifying properties, and
 * CopyToViewData writes them back. The AdditionalConfiguration text is parsed into
 * RestApiConfiguration, which holds the chosen project and the artifact mappings, and it is
 * serialized again on the way out. Most setters call Validate, which reruns every per-property
 * check, so changing one field can raise or clear an error on another; for example,
 * AuthorizationKind decides whether Login may be empty. When a configuration is judged old, its
 * target package and project are moved aside into the OldJiraConfiguration* properties.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
    using RestApiViewDatas;
    using RiaFramework.RiaViewData;
    using RiaFramework.RiaViewModel;

    /// <summary>
    /// Ties this model to RestApiConfigurationDialogData, the type that both CopyFromViewData and
    /// CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(RestApiConfigurationDialogData))]
    public class RestApiConfigurationDialogModel : ValidatingViewModel
    {
        private string _application;
        private string _login;
        private string _url;
        private string _additionalConfiguration;
        /// <summary>
        /// Items of this collection get OnItemInCollectionChanged attached when the collection is
        /// assigned through Projects.
        /// </summary>
        private ObservableCollection<AvailableProjectInfo> _projects;
        private string _name;
        private string _targetPackageName;
        /// <summary>
        /// The EntityId fields are compared with EqualsIgnoreVersion before their change is
        /// announced, so a new version of the same entity is stored silently.
        /// </summary>
        private EntityId _targetPackageId;
        private string _password;
        /// <summary>
        /// Reset to false on every CopyFromViewData; nothing in this class sets it to true.
        /// </summary>
        private bool _loadingProjectsFailed;
        private string _operationStatus;
        private bool _isReadOnly;
        private bool _isLoadingJiraProjects;
        private string _jiraProjectName;
        private string _jiraProjectId;
        private string _queryInstanceName;
        private string _hierarchicalQueryName;
        private EntityId _queryInstanceId;
        private EntityId _hierarchicalQueryId;
        private string _directoryProductName;
        private EntityId _directoryProductId;
        private bool _isAttachmentSynchronizationEnabled;
        /// <summary>
        /// Drives _isUserNameRequired: only Basic makes a login mandatory.
        /// </summary>
        private RestApiAuthorizationKind _authorizationKind;
        /// <summary>
        /// Read by ValidateLogin; kept in step with _authorizationKind by the AuthorizationKind
        /// setter and by CopyFromViewData.
        /// </summary>
        private bool _isUserNameRequired;

        /// <summary>
        /// Never null after CopyFromViewData, because InitConfiguration always assigns it; the two
        /// Update methods also create it when it is missing. Only this class can replace the
        /// object, but internal callers can change its members.
        /// </summary>
        internal AdditionalRestApiConfiguration RestApiConfiguration { get; private set; }

        /// <summary>
        /// Like the other string setters, this one uses ordinary string equality, so assigning an
        /// equal value skips both validation and notification. Otherwise all checks run before the
        /// change is announced.
        /// </summary>
        public string Application
        {
            get => _application;
            set
            {
                if (_application != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _application;
                    _application = value;

                    Validate();
                    FirePropertyChanged(nameof(Application));
                }
            }
        }

        /// <summary>
        /// Whether an empty value is an error depends on IsUserNameRequired, not on this setter.
        /// </summary>
        public string Login
        {
            get => _login;
            set
            {
                if (_login != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _login;
                    _login = value;
                    
                    Validate();
                    FirePropertyChanged(nameof(Login));
                }
            }
        }

        /// <summary>
        /// Always required, whatever the authorization kind.
        /// </summary>
        public string Password
        {
            get => _password;
            set
            {
                if (_password != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _password;
                    _password = value;

                    Validate();
                    FirePropertyChanged(nameof(Password));
                }
            }
        }

        /// <summary>
        /// Only emptiness is checked; the text is not parsed as an address.
        /// </summary>
        public string Url
        {
            get => _url;
            set
            {
                if (_url != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _url;
                    _url = value;
                    
                    Validate();
                    FirePropertyChanged(nameof(Url));
                }
            }
        }

        /// <summary>
        /// Setting this does not reparse the text; only CopyFromViewData calls InitConfiguration.
        /// CopyToViewData writes this value out and then overwrites it with the serialized
        /// RestApiConfiguration, so what is saved comes from the object, not from this string.
        /// </summary>
        public string AdditionalConfiguration
        {
            get => _additionalConfiguration;
            set
            {
                if (_additionalConfiguration != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _additionalConfiguration;
                    _additionalConfiguration = value;

                    Validate();
                    FirePropertyChanged(nameof(AdditionalConfiguration));
                }
            }
        }

        /// <summary>
        /// True only when the base-class Version is nonzero, a configuration object exists, and
        /// that object reports it is not current. With Version 0, the result is false whatever the
        /// configuration holds.
        /// </summary>
        public bool IsOldRestApiConfiguration
        {
            get
            {
                return Version != 0 &&
                       RestApiConfiguration != null && 
                       !RestApiConfiguration.IsCurrentVersion();
            }
        }

        /// <summary>
        /// Short-circuits in order: old configuration, null mappings, empty mappings, then an
        /// invalid XHtml mapping. The null check therefore protects ContainsInvalidXHTMLMapping.
        /// For example, one artifact mapping holding an XHtml property mapping with
        /// SynchronizationDirection 0 yields true. This relies on RestApiConfiguration being
        /// non-null, which InitConfiguration guarantees.
        /// </summary>
        public bool SynchronizationConfigurationIsInValid
        {
            get
            {
                return IsOldRestApiConfiguration ||
                       RestApiConfiguration.ArtifactMappings == null ||
                       !RestApiConfiguration.ArtifactMappings.Any() ||
                       ContainsInvalidXHTMLMapping();
            }
        }

        /// <summary>
        /// Skips artifact mappings whose PropertyMappings is null. Returns true as soon as any
        /// property mapping has PropertyTypeKind XHtml and SynchronizationDirection 0.
        /// ArtifactMappings must be non-null, which the caller checks first.
        /// </summary>
        private bool ContainsInvalidXHTMLMapping()
        {
            Func<RestApiArtifactPropertyMappingConfiguration, bool> isInvalidXHTMLMapping =
                pm => pm.PropertyTypeKind == PropertyTypeKind.XHtml && pm.SynchronizationDirection == 0;

            return RestApiConfiguration
                .ArtifactMappings
                .Where(m => m.PropertyMappings != null)
                .Any(m => m.PropertyMappings.Any(isInvalidXHTMLMapping));
        }

        /// <summary>
        /// Leaves every field at its default; the real state arrives through CopyFromViewData.
        /// </summary>
        public RestApiConfigurationDialogModel()
        {
        }

        /// <summary>
        /// Runs all 28 checks on every call, so each one must be cheap and free of side effects
        /// other than SetValidationError. Only Login, Password, Url, Name, TargetPackageName and
        /// JiraProjectName can report an error. The rest always store null, which clears any
        /// earlier error under their key.
        /// </summary>
        protected override void Validate()
        {
            ValidateApplication();
            ValidateLogin();
            ValidatePassword();
            ValidateUrl();
            ValidateAdditionalConfiguration();
            ValidateName();
            ValidateTargetPackageName();
            ValidateTargetPackageId();
            ValidateProjects();
            ValidateLoadingProjectsFailed();
            ValidateOperationStatus();
            ValidateIsReadOnly();
            ValidateIsLoadingJiraProjects();
            ValidateRestApiConfiguration();
            ValidateJiraProjectName();
            ValidateJiraProjectId();
            ValidateQueryInstanceName();
            ValidateHierarchicalQueryName();
            ValidateQueryInstanceId();
            ValidateHierarchicalQueryId();
            ValidateDirectoryProductName();
            ValidateDirectoryProductId();
            ValidateIsAttachmentSynchronizationEnabled();
            ValidateOldJiraConfigurationProjectNames();
            ValidateOldJiraConfigurationTargetPackageName();
            ValidateOldJiraConfigurationTargetPackageId();
            ValidateAuthorizationKind();
            ValidateIsUserNameRequired();
        }
        
        /// <summary>
        /// Always clears the error; any application text is accepted.
        /// </summary>
        private void ValidateApplication()
        {
            const string error = null;
            SetValidationError(nameof(Application), error);
        }

        /// <summary>
        /// Example: with AuthorizationKind Basic and an empty login, the localized "login is empty"
        /// error is set. Under any other kind the same empty login passes.
        /// </summary>
        private void ValidateLogin()
        {
            string error = null;
            if (IsUserNameRequired && string.IsNullOrEmpty(_login))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_LoginIsEmpty");
            }
            SetValidationError(nameof(Login), error);
        }

        /// <summary>
        /// Null and "" both fail; a string of spaces passes, because IsNullOrEmpty does not trim.
        /// </summary>
        private void ValidatePassword()
        {
            string error = null;
            if (string.IsNullOrEmpty(_password))
            {
                error = LocalizationService.Localize("RestApiConfigurationDialog_Validation_PasswordIsEmpty");
            }
            SetValidationError(nameof(Password), error);
        }

        /// <summary>
        /// Same rule as the password: null or "" fails, and any other text passes.
        /// </summary>
        private void ValidateUrl()
        {
            string error = null;
            if (string.IsNullOrEmpty(_url))
            {
                error = LocalizationService.Localize("RestApiConfigurationDialog_Validation_UrlIsEmpty");
            }
            SetValidationError(nameof(Url), error);
        }

        private void ValidateAdditionalConfiguration()
        {
            const string error = null;
            SetValidationError(nameof(AdditionalConfiguration), error);
        }

        /// <summary>
        /// Each assignment goes through its setter, so Validate runs many times on partly loaded
        /// state. Only the last call, at the end, reflects the full data. The order matters:
        /// InitConfiguration must run before IsOldRestApiConfiguration, which reads
        /// RestApiConfiguration, and HandleOldConfiguration must run after it because it clears the
        /// project that InitConfiguration set.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var restApiConfigurationDialogData = (RestApiConfigurationDialogData) viewData;

            Application = restApiConfigurationDialogData.Application;
            Login = restApiConfigurationDialogData.Login;
            Url = restApiConfigurationDialogData.Url;
            AdditionalConfiguration = restApiConfigurationDialogData.AdditionalConfiguration;
            Name = restApiConfigurationDialogData.Name;
            TargetPackageName = restApiConfigurationDialogData.TargetPackageName;
            TargetPackageId = restApiConfigurationDialogData.TargetPackageId;
            Password = restApiConfigurationDialogData.Password;
            QueryInstanceName = restApiConfigurationDialogData.QueryInstanceName;
            HierarchicalQueryName = restApiConfigurationDialogData.HierarchicalQueryName;
            QueryInstanceId = restApiConfigurationDialogData.QueryInstanceId;
            HierarchicalQueryId = restApiConfigurationDialogData.HierarchicalQueryId;
            DirectoryProductName = restApiConfigurationDialogData.DirectoryProductName;
            DirectoryProductId = restApiConfigurationDialogData.DirectoryProductId;
            IsAttachmentSynchronizationEnabled = restApiConfigurationDialogData.IsAttachmentSynchronizationEnabled;
            AuthorizationKind = restApiConfigurationDialogData.AuthorizationKind;

            // Clears progress and failure flags from any earlier load so the dialog starts idle.
            IsLoadingJiraProjects = false;
            LoadingProjectsFailed = false;

            InitConfiguration();

            if (IsOldRestApiConfiguration)
            {
                HandleOldConfiguration();
            }

            // Set directly because the AuthorizationKind setter updates the flag only when the
            // kind changes. If the loaded kind equals the current field, such as the enum default,
            // the flag would otherwise keep a stale value.
            IsUserNameRequired = _authorizationKind == RestApiAuthorizationKind.Basic;

            // This final run sees IsUserNameRequired and the moved-aside old values, so the
            // reported errors match the loaded state.
            Validate();
        }

        /// <summary>
        /// Always leaves RestApiConfiguration non-null. Blank or whitespace text, or text that
        /// CreateFromSerializedString turns into null, leaves an empty configuration. In those
        /// cases JiraProjectId and JiraProjectName keep whatever values they already had.
        /// </summary>
        private void InitConfiguration()
        {
            RestApiConfiguration = new AdditionalRestApiConfiguration();

            if (string.IsNullOrWhiteSpace(AdditionalConfiguration))
            {
                return;
            }
            var restApiConfiguration = AdditionalRestApiConfiguration.CreateFromSerializedString(AdditionalConfiguration);
            if (restApiConfiguration == null)
            {
                return;
            }
           
            RestApiConfiguration = restApiConfiguration;

            // The project ID and name are copied only when parsing succeeded; each assignment
            // triggers Validate and a notification.
            JiraProjectId = restApiConfiguration.ProjectId;
            JiraProjectName = restApiConfiguration.ProjectName;
        }

        /// <summary>
        /// Moves the target package into the OldJiraConfiguration* properties and clears the
        /// current target and project. Validation then reports both "no target selected" and "no
        /// project selected". The raw AdditionalConfiguration text is read as a list of project
        /// names separated by semicolons.
        /// </summary>
        private void HandleOldConfiguration()
        {
            OldJiraConfigurationTargetPackageId = TargetPackageId;
            OldJiraConfigurationTargetPackageName = TargetPackageName;
            TargetPackageId = null;
            TargetPackageName = null;
           
            JiraProjectName = null;
            JiraProjectId = null;

            try
            {
                // RemoveEmptyEntries drops empty segments, so "A;;B;" gives ["A", "B"]. If the
                // split throws, OldJiraConfigurationProjectNames keeps its previous value.
                OldJiraConfigurationProjectNames = _additionalConfiguration.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This and the next two properties are filled only by HandleOldConfiguration. They raise
        /// no change notification, and their validation always clears.
        /// </summary>
        public string[] OldJiraConfigurationProjectNames { get; set; }

        public string OldJiraConfigurationTargetPackageName { get; set; }

        public EntityId OldJiraConfigurationTargetPackageId { get; set; }

        /// <summary>
        /// AdditionalConfiguration is written twice here, and the second write, the serialized
        /// RestApiConfiguration, is the one that remains. UpdateJiraProjectInConfiguration must run
        /// before Serialize so the output carries the current project ID and name.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var restApiConfigurationDialogData = (RestApiConfigurationDialogData) viewData;
            restApiConfigurationDialogData.Application = Application;
            restApiConfigurationDialogData.Login = Login;
            restApiConfigurationDialogData.Url = Url;
            restApiConfigurationDialogData.AdditionalConfiguration = AdditionalConfiguration;
            restApiConfigurationDialogData.Name = Name;
            restApiConfigurationDialogData.TargetPackageName = TargetPackageName;
            restApiConfigurationDialogData.TargetPackageId = TargetPackageId;
            restApiConfigurationDialogData.QueryInstanceName = QueryInstanceName;
            restApiConfigurationDialogData.HierarchicalQueryName = HierarchicalQueryName;
            restApiConfigurationDialogData.QueryInstanceId = QueryInstanceId;
            restApiConfigurationDialogData.HierarchicalQueryId = HierarchicalQueryId;
            restApiConfigurationDialogData.DirectoryProductName = DirectoryProductName;
            restApiConfigurationDialogData.DirectoryProductId = DirectoryProductId;
            restApiConfigurationDialogData.IsAttachmentSynchronizationEnabled = IsAttachmentSynchronizationEnabled;
            restApiConfigurationDialogData.Password = Password;
            restApiConfigurationDialogData.AuthorizationKind = AuthorizationKind;

            UpdateJiraProjectInConfiguration();
            restApiConfigurationDialogData.AdditionalConfiguration = RestApiConfiguration.Serialize();
        }

        /// <summary>
        /// Copies the current project into the configuration even when it is null, so a cleared
        /// project is saved as cleared.
        /// </summary>
        private void UpdateJiraProjectInConfiguration()
        {
            if (RestApiConfiguration == null)
            {
                RestApiConfiguration = new AdditionalRestApiConfiguration();
            }
           
            RestApiConfiguration.ProjectId = JiraProjectId;
            RestApiConfiguration.ProjectName = JiraProjectName;
        }

        /// <summary>
        /// Rebuilds the whole mapping tree from the mapping dialog and replaces any earlier list;
        /// the project ID and name are left alone. Entries whose mapped stereotype, property type
        /// or value is null or empty are skipped at each level. An artifact mapping with no usable
        /// property mappings is still kept, with an empty list. Example: two artifacts, one left
        /// unmapped, produce one entry.
        /// </summary>
        internal void UpdateJiraMappingsInConfiguration(RestApiPropertyMappingDialogModel dialogModel)
        {
            if (RestApiConfiguration == null)
            {
                RestApiConfiguration = new AdditionalRestApiConfiguration();
            }
            RestApiConfiguration.ArtifactMappings = new List<RestApiArtifactMappingConfiguration>();
            // Marks the configuration as saved whenever mappings are rebuilt, even if no entry
            // survives the filtering.
            RestApiConfiguration.Saved = true;
            foreach (var artifactMapping in dialogModel.ArtifactMappings)
            {
                if (artifactMapping.MappedStereoType == null || artifactMapping.MappedStereoType.IsEmptyValue)
                {
                    continue;
                }
                var artifactMappingConfiguration = new RestApiArtifactMappingConfiguration();
                artifactMappingConfiguration.SourceKey = artifactMapping.SourceKey;
                artifactMappingConfiguration.SourceName = artifactMapping.SourceName;
                artifactMappingConfiguration.MappedStereoTypeName = artifactMapping.MappedStereoType.Name;
                artifactMappingConfiguration.QueryString = artifactMapping.QueryString;
                artifactMappingConfiguration.PropertyMappings = new List<RestApiArtifactPropertyMappingConfiguration>();
                RestApiConfiguration.ArtifactMappings.Add(artifactMappingConfiguration);

                foreach (var propertyMapping in artifactMapping.PropertyMappings)
                {
                    if (propertyMapping.MappedPropertyType == null || propertyMapping.MappedPropertyType.IsEmptyValue)
                    {
                        continue;
                    }
                    var propertyMappingConfiguration = new RestApiArtifactPropertyMappingConfiguration();
                    propertyMappingConfiguration.SourceKey = propertyMapping.SourceKey;
                    propertyMappingConfiguration.SourceName = propertyMapping.SourceName;
                    propertyMappingConfiguration.MappedPropertyName = propertyMapping.MappedPropertyType.Name;
                    // The copied PropertyTypeKind is what ContainsInvalidXHTMLMapping tests later.
                    propertyMappingConfiguration.PropertyTypeKind = propertyMapping.MappedPropertyType.PropertyTypeKind;
                    propertyMappingConfiguration.MappedPropertyIsBuiltIn = propertyMapping.MappedPropertyType.IsBuiltIn;
                    // A SynchronizationDirection of 0 on an XHtml property makes
                    // SynchronizationConfigurationIsInValid return true.
                    propertyMappingConfiguration.SynchronizationDirection = propertyMapping.SynchronizationDirection;
                    propertyMappingConfiguration.PropertyValueMappings = new List<RestApiArtifactPropertyValueMappingConfiguration>();
                    artifactMappingConfiguration.PropertyMappings.Add(propertyMappingConfiguration);

                    foreach (var propertyValueMapping in propertyMapping.PropertyValueMappings)
                    {
                        if (propertyValueMapping.MappedPropertyTypeValue == null || propertyValueMapping.MappedPropertyTypeValue.IsEmptyValue)
                        {
                            continue;
                        }
                        var valueMappingConfiguration = new RestApiArtifactPropertyValueMappingConfiguration();
                        valueMappingConfiguration.SourceKey = propertyValueMapping.SourceKey;
                        valueMappingConfiguration.MappedPropertyValueName = propertyValueMapping.MappedPropertyTypeValue.Name;
                        propertyMappingConfiguration.PropertyValueMappings.Add(valueMappingConfiguration);
                    }
                }
            }

            // SynchronizationConfigurationIsInValid is computed, not stored, so it is announced
            // here after the mappings it reads have changed.
            FirePropertyChanged(nameof(SynchronizationConfigurationIsInValid));
        }

        /// <summary>
        /// Reports, through the base-class hook, the non-null IDs of this model's own entity, the
        /// target package, both queries and the directory product, in that order.
        /// OldJiraConfigurationTargetPackageId is not included.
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
        /// A null value is ignored and the previous collection stays. Any other value is stored
        /// without an equality check, so even the same instance is revalidated and announced again.
        /// Only items present at assignment get the handler; items added to the collection later
        /// are not watched.
        /// </summary>
        public ObservableCollection<AvailableProjectInfo> Projects
        {
            get => _projects;
            set
            {
                if (value == null)
                {
                    return;
                }
                _projects = value;
                foreach (var projectInfo in _projects)
                {
                    projectInfo.PropertyChanged += OnItemInCollectionChanged;
                }

                Validate();
                FirePropertyChanged(nameof(Projects));
            }
        }

        /// <summary>
        /// Any property change on any project item is announced as a change of Projects, whatever
        /// the property, so bindings reread the collection.
        /// </summary>
        private void OnItemInCollectionChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(nameof(Projects));
        }

        private void ValidateProjects()
        {
            const string error = null;
            SetValidationError(nameof(Projects), error);
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _name;
                    _name = value;

                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// The error shown under this name depends on TargetPackageId, not on this text.
        /// </summary>
        public string TargetPackageName
        {
            get => _targetPackageName;
            set
            {
                if (_targetPackageName != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _targetPackageName;
                    _targetPackageName = value;

                    Validate();
                    FirePropertyChanged(nameof(TargetPackageName));
                }
            }
        }

        /// <summary>
        /// Always stores the value and validates, even when it is equal. The change is announced
        /// only when the entity differs, ignoring versions. Null to null announces nothing, and the
        /// same entity with a new version is stored silently. The same pattern is used by the query
        /// and directory product IDs.
        /// </summary>
        public EntityId TargetPackageId
        {
            get => _targetPackageId;
            set
            {
                var oldValue = _targetPackageId;
                _targetPackageId = value;

                Validate();
                if (oldValue == null && _targetPackageId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_targetPackageId))
                {
                    FirePropertyChanged(nameof(TargetPackageId));
                }
            }
        }

        private void ValidateName()
        {
            string error = null;
            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("RestApiConfigurationDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), error);
        }

        /// <summary>
        /// Example: a package name is set but TargetPackageId is null, so the "no target selected"
        /// error appears under TargetPackageName.
        /// </summary>
        private void ValidateTargetPackageName()
        {
            string error = null;
            if (_targetPackageId == null)
            {
                error = LocalizationService.Localize("RestApiConfigurationDialog_Validation_NoTargetSelected");
            }
            SetValidationError(nameof(TargetPackageName), error);
        }

        private void ValidateTargetPackageId()
        {
            const string error = null;
            SetValidationError(nameof(TargetPackageId), error);
        }

        /// <summary>
        /// No equality guard and no validation: every assignment announces a change.
        /// </summary>
        public bool LoadingProjectsFailed
        {
            get => _loadingProjectsFailed;
            set
            {
                _loadingProjectsFailed = value;
                FirePropertyChanged(nameof(LoadingProjectsFailed));
            }
        }

        /// <summary>
        /// Same pattern as LoadingProjectsFailed: each assignment notifies, and validation is not
        /// involved.
        /// </summary>
        public string OperationStatus
        {
            get => _operationStatus;
            set
            {
                _operationStatus = value;
                FirePropertyChanged(nameof(OperationStatus));
            }
        }

        private void ValidateLoadingProjectsFailed()
        {
            const string error = null;
            SetValidationError(nameof(LoadingProjectsFailed), error);
        }

        private void ValidateOperationStatus()
        {
            const string error = null;
            SetValidationError(nameof(OperationStatus), error);
        }

        /// <summary>
        /// Announces only real changes and does not trigger validation.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            const string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }

        /// <summary>
        /// Same guard as IsReadOnly: equal values return early, and validation is not involved.
        /// </summary>
        public bool IsLoadingJiraProjects
        {
            get => _isLoadingJiraProjects;
            set
            {
                if (_isLoadingJiraProjects == value)
                {
                    return;
                }

                _isLoadingJiraProjects = value;
                FirePropertyChanged(nameof(IsLoadingJiraProjects));
            }
        }

        private void ValidateIsLoadingJiraProjects()
        {
            const string error = null;
            SetValidationError(nameof(IsLoadingJiraProjects), error);
        }

        /// <summary>
        /// No equality guard: every assignment, including HandleOldConfiguration's null,
        /// revalidates and notifies.
        /// </summary>
        public string JiraProjectName
        {
            get => _jiraProjectName;
            set
            {
                _jiraProjectName = value;
                Validate();
                FirePropertyChanged(nameof(JiraProjectName));
            }
        }

        /// <summary>
        /// Errors for a missing project ID are reported under JiraProjectName, not under this key.
        /// </summary>
        public string JiraProjectId
        {
            get => _jiraProjectId;
            set
            {
                _jiraProjectId = value;
                Validate();
                FirePropertyChanged(nameof(JiraProjectId));
            }
        }

        private void ValidateRestApiConfiguration()
        {
            const string error = null;
            SetValidationError(nameof(RestApiConfiguration), error);
        }

        /// <summary>
        /// Both parts are needed. Example: ID "10" with a null name, or a name with an empty ID,
        /// sets "no project selected".
        /// </summary>
        private void ValidateJiraProjectName()
        {
            string error = null;
            if (string.IsNullOrEmpty(_jiraProjectId) || string.IsNullOrEmpty(_jiraProjectName))
            {
                error = LocalizationService.Localize("RestApiConfigurationDialog_Validation_NoProjectSelected");
            }
            SetValidationError(nameof(JiraProjectName), error);
        }

        private void ValidateJiraProjectId()
        {
            const string error = null;
            SetValidationError(nameof(JiraProjectId), error);
        }

        /// <summary>
        /// A non-empty query instance name wins; otherwise the hierarchical name is used. Example:
        /// "" and "H" give "H". This tests emptiness, while SourceQueryId below tests only for
        /// null.
        /// </summary>
        public string SourceQueryName => !string.IsNullOrEmpty(_queryInstanceName) ? _queryInstanceName : _hierarchicalQueryName;

        /// <summary>
        /// The query instance ID wins whenever it is non-null, falling back to the hierarchical
        /// query ID.
        /// </summary>
        public EntityId SourceQueryId => _queryInstanceId ?? _hierarchicalQueryId;

        /// <summary>
        /// SourceQueryName is announced first because it derives from this field.
        /// </summary>
        public string QueryInstanceName
        {
            get => _queryInstanceName;
            set
            {
                if (_queryInstanceName != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _queryInstanceName;
                    _queryInstanceName = value;

                    FirePropertyChanged(nameof(SourceQueryName));
                    Validate();
                    FirePropertyChanged(nameof(QueryInstanceName));
                }
            }
        }

        /// <summary>
        /// Mirrors QueryInstanceName; it also refreshes SourceQueryName.
        /// </summary>
        public string HierarchicalQueryName
        {
            get => _hierarchicalQueryName;
            set
            {
                if (_hierarchicalQueryName != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _hierarchicalQueryName;
                    _hierarchicalQueryName = value;

                    FirePropertyChanged(nameof(SourceQueryName));
                    Validate();
                    FirePropertyChanged(nameof(HierarchicalQueryName));
                }
            }
        }

        /// <summary>
        /// SourceQueryId is announced on every assignment, even an unchanged one, while
        /// QueryInstanceId itself is announced only when the entity changes, ignoring versions.
        /// </summary>
        public EntityId QueryInstanceId
        {
            get => _queryInstanceId;
            set
            {
                var oldValue = _queryInstanceId;
                _queryInstanceId = value;

                FirePropertyChanged(nameof(SourceQueryId));
                Validate();
                if (oldValue == null && _queryInstanceId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_queryInstanceId))
                {
                    FirePropertyChanged(nameof(QueryInstanceId));
                }
            }
        }

        /// <summary>
        /// Same pattern as QueryInstanceId, for the hierarchical query.
        /// </summary>
        public EntityId HierarchicalQueryId
        {
            get => _hierarchicalQueryId;
            set
            {
                var oldValue = _hierarchicalQueryId;
                _hierarchicalQueryId = value;

                FirePropertyChanged(nameof(SourceQueryId));
                Validate();
                if (oldValue == null && _hierarchicalQueryId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_hierarchicalQueryId))
                {
                    FirePropertyChanged(nameof(HierarchicalQueryId));
                }
            }
        }

        private void ValidateQueryInstanceName()
        {
            const string error = null;
            SetValidationError(nameof(QueryInstanceName), error);
        }

        private void ValidateHierarchicalQueryName()
        {
            const string error = null;
            SetValidationError(nameof(HierarchicalQueryName), error);
        }

        private void ValidateQueryInstanceId()
        {
            const string error = null;
            SetValidationError(nameof(QueryInstanceId), error);
        }

        private void ValidateHierarchicalQueryId()
        {
            const string error = null;
            SetValidationError(nameof(HierarchicalQueryId), error);
        }

        public string DirectoryProductName
        {
            get => _directoryProductName;
            set
            {
                if (_directoryProductName != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _directoryProductName;
                    _directoryProductName = value;
                    
                    Validate();
                    FirePropertyChanged(nameof(DirectoryProductName));
                }
            }
        }

        /// <summary>
        /// Same store, validate, then compare-ignoring-version sequence as TargetPackageId.
        /// </summary>
        public EntityId DirectoryProductId
        {
            get => _directoryProductId;
            set
            {
                var oldValue = _directoryProductId;
                _directoryProductId = value;

                Validate();
                if (oldValue == null && _directoryProductId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_directoryProductId))
                {
                    FirePropertyChanged(nameof(DirectoryProductId));
                }
            }
        }

        /// <summary>
        /// Always clears; neither directory product field is required.
        /// </summary>
        private void ValidateDirectoryProductName()
        {
            string error = null;
            SetValidationError(nameof(DirectoryProductName), error);
        }

        private void ValidateDirectoryProductId()
        {
            string error = null;
            SetValidationError(nameof(DirectoryProductId), error);
        }

        /// <summary>
        /// Validation accepts either value; the setter only guards against equal assignments.
        /// </summary>
        public bool IsAttachmentSynchronizationEnabled
        {
            get => _isAttachmentSynchronizationEnabled;
            set
            {
                if (_isAttachmentSynchronizationEnabled != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _isAttachmentSynchronizationEnabled;
                    _isAttachmentSynchronizationEnabled = value;
                    
                    Validate();
                    FirePropertyChanged(nameof(IsAttachmentSynchronizationEnabled));
                }
            }
        }

        private void ValidateIsAttachmentSynchronizationEnabled()
        {
            const string error = null;
            SetValidationError(nameof(IsAttachmentSynchronizationEnabled), error);
        }

        /// <summary>
        /// This and the next two checks always clear, because the old values are kept only for
        /// display.
        /// </summary>
        private void ValidateOldJiraConfigurationProjectNames()
        {
            const string error = null;
            SetValidationError(nameof(OldJiraConfigurationProjectNames), error);
        }

        private void ValidateOldJiraConfigurationTargetPackageName()
        {
            const string error = null;
            SetValidationError(nameof(OldJiraConfigurationTargetPackageName), error);
        }

        private void ValidateOldJiraConfigurationTargetPackageId()
        {
            const string error = null;
            SetValidationError(nameof(OldJiraConfigurationTargetPackageId), error);
        }

        /// <summary>
        /// IsUserNameRequired is updated before Validate so that ValidateLogin sees the new
        /// requirement. Example: switching from Basic to another kind removes an empty-login error
        /// in the same call.
        /// </summary>
        public RestApiAuthorizationKind AuthorizationKind
        {
            get => _authorizationKind;
            set
            {
                if (_authorizationKind != value)
                {
                    // include next two lines to maintain AlwaysCascade behaviour (potential cascade change) until this can be assessed
                    var _ = _authorizationKind;
                    _authorizationKind = value;

                    IsUserNameRequired = _authorizationKind == RestApiAuthorizationKind.Basic;

                    Validate();
                    FirePropertyChanged(nameof(AuthorizationKind));
                }
            }
        }

        /// <summary>
        /// The setter neither validates nor updates AuthorizationKind. Setting it directly leaves
        /// Login's error unchanged until the next Validate.
        /// </summary>
        public bool IsUserNameRequired
        {
            get => _isUserNameRequired;
            set
            {
                if (_isUserNameRequired == value)
                {
                    return;
                }

                _isUserNameRequired = value;
                FirePropertyChanged(nameof(IsUserNameRequired));
            }
        }

        /// <summary>
        /// Enumerates every defined RestApiAuthorizationKind, building a fresh sequence on each
        /// read.
        /// </summary>
        public IEnumerable<RestApiAuthorizationKind> AvailableRestApiAuthorizationKinds =>
            Enum.GetValues(typeof(RestApiAuthorizationKind)).Cast<RestApiAuthorizationKind>();

        /// <summary>
        /// Always clears; every enum value is accepted.
        /// </summary>
        private void ValidateAuthorizationKind()
        {
            const string error = null;
            SetValidationError(nameof(AuthorizationKind), error);
        }

        /// <summary>
        /// Always clears, because this flag is derived from AuthorizationKind rather than entered.
        /// </summary>
        private void ValidateIsUserNameRequired()
        {
            const string error = null;
            SetValidationError(nameof(IsUserNameRequired), error);
        }
    }
}
