/*
 * Serves as the Jira command endpoint of the REST API component. ExecuteCommand maps an operation
 * id to one handler, and each handler receives the session, a context entity and the input view
 * datas. Export and import first verify the session's rights on the context and collect the
 * selected configurations. They then reject any Jira configuration whose additional configuration
 * is missing or outdated, and hand the rest to a JiraSynchronization that runs and builds the
 * result. The dialog queries connect to Jira with the credentials typed into the dialog and check
 * the login, then turn projects, issue types, fields and statuses into view data. User-facing
 * errors are thrown as "_MESSAGE_|key" strings, optionally followed by "|parameter", and the
 * dialog handlers log every exception before rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Enums;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Helper;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.RestApiSynchronization;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
    /// <summary>
    /// Holds no instance state: the logger and the field key lists are static and are only read by
    /// the code here, so one instance can serve any number of calls.
    /// </summary>
    public class JiraService : IModelService
    {
        #region Constants

        /// <summary>
        /// Export and import are checked separately. The synchronization dialog combines both
        /// values with | when it reports that neither right is present.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_EXPORT = ExportImportRights.JiraExport;
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_IMPORT = ExportImportRights.JiraImport;

        #endregion

        /// <summary>
        /// Dispatches on an exact, case-sensitive comparison of the operation id. An unknown id
        /// throws a plain Exception that names the id, so a new operation needs both a branch here
        /// and a handler. The filter argument is passed through, but none of the handlers uses it.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Every branch either assigns this or throws. Some handlers can still return null
            // themselves, for example when their input is not RestApiConfigurationDialogData.
            ViewData result = null;
            if (operationId == "ImportFromJira")
            {
                result = ImportFromJira(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LoadProjectsFromJira")
            {
                result = LoadProjectsFromJira(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetRestApiSynchronizationDialog")
            {
                result = GetRestApiSynchronizationDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ExportToJira")
            {
                result = ExportToJira(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitJira")
            {
                result = InitJira(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectRestApiConfigurationDialog")
            {
                result = QuerySelectRestApiConfigurationDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryConfigurePropertyMappingsDialog")
            {
                result = QueryConfigurePropertyMappingsDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectJiraProjectDialog")
            {
                result = QuerySelectJiraProjectDialog(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// The rights check comes first, so a caller without export rights causes no configuration
        /// loading and no Jira traffic.
        /// </summary>
        public ViewData ExportToJira(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // These defaults are always overwritten, because the helper below receives both
            // variables as out arguments.
            var skipNotMappedProperties = false;
            var suppressAutomaticallyChangedDescription = false;
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_EXPORT);
            List<RestApiConfiguration> configurations =
                RestApiConfigurationHelper.GetConfigurationsForSynchronization(session, contextEntity, inputViewDatas, out skipNotMappedProperties, out suppressAutomaticallyChangedDescription);
            // Only Jira configurations are version-checked. With exactly one bad configuration the
            // single-name key is used; with two or more, their names are joined, e.g. "Alpha,
            // Beta", under the plural key.
            var incompatibleConfigurations = GetInvalidConfigurations(configurations);
            if (incompatibleConfigurations.Any())
            {
                if (incompatibleConfigurations.Count()==1)
                    throw new Exception(GetMessageExceptionString("RestApiService_ConfigurationHasOlderVersion", incompatibleConfigurations.First().Name));
                else
                    throw new Exception(GetMessageExceptionString("RestApiService_Multiple_ConfigurationHasOlderVersion", string.Join(", ", incompatibleConfigurations.Select(c => c.Name))));
            }

            // The fixed "IssueId" and "Jira" arguments are identical in ImportFromJira; keep both
            // call sites in step if either changes.
            var synchronization = new JiraSynchronization(session, configurations, skipNotMappedProperties, suppressAutomaticallyChangedDescription, "IssueId", "Jira");
            synchronization.Export();
            // The result is built only after Export returns, so it reflects the finished run; an
            // exception from Export skips it entirely.
            return synchronization.CreateSynchronizationResult(session);
        }

        /// <summary>
        /// Mirrors ExportToJira step for step, except that it checks the import right and calls
        /// Import instead of Export.
        /// </summary>
        public ViewData ImportFromJira(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            var skipNotMappedProperties = false;
            var suppressAutomaticallyChangedDescription = false;
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_IMPORT);
            List<RestApiConfiguration> configurations =
                RestApiConfigurationHelper.GetConfigurationsForSynchronization(session, contextEntity, inputViewDatas, out skipNotMappedProperties, out suppressAutomaticallyChangedDescription);

            var incompatibleConfigurations = GetInvalidConfigurations(configurations);

            if (incompatibleConfigurations.Any())
            {
                if (incompatibleConfigurations.Count()==1)
                    throw new Exception(GetMessageExceptionString("RestApiService_ConfigurationHasOlderVersion", incompatibleConfigurations.First().Name));
                else
                    throw new Exception(GetMessageExceptionString("RestApiService_Multiple_ConfigurationHasOlderVersion", string.Join(", ",incompatibleConfigurations.Select(c=>c.Name))));
            }
            var synchronization = new JiraSynchronization(session, configurations, skipNotMappedProperties, suppressAutomaticallyChangedDescription, "IssueId", "Jira");
            synchronization.Import();
            return synchronization.CreateSynchronizationResult(session);
        }

        /// <summary>
        /// Collects Jira configurations whose additional configuration string cannot be
        /// deserialized (null) or is not the current version. Non-Jira configurations are never
        /// reported, even when outdated. Empty input yields an empty list, so the callers' Any()
        /// check then lets synchronization proceed.
        /// </summary>
        private IEnumerable<RestApiConfiguration> GetInvalidConfigurations(IEnumerable<RestApiConfiguration> configurations)
        {
            var incompatibleConfigurations = new List<RestApiConfiguration>();

            foreach (var currentConfig in configurations)
            {
                var currentAdditionalConfiguration = AdditionalRestApiConfiguration.CreateFromSerializedString(currentConfig.AdditionalConfiguration);
                if (currentAdditionalConfiguration == null || !currentAdditionalConfiguration.IsCurrentVersion())
                {
                    // The application check runs only for configurations that already failed the
                    // version test, so valid configurations of any application pass straight
                    // through.
                    if (RestApiApplicationConstants.IsJiraConfiguration(currentConfig.Application))
                        incompatibleConfigurations.Add(currentConfig);
                }
            }

            return incompatibleConfigurations;
        }

        /// <summary>
        /// Accepts either a RestApiConfiguration or a Project as context. A configuration context
        /// contributes its Project for the rights lookup and is also preselected in the dialog. The
        /// dialog opens when at least one of the two rights is present, and the two flags tell the
        /// client which actions to offer.
        /// </summary>
        public ViewData GetRestApiSynchronizationDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextRestApiConfiguration = contextEntity as RestApiConfiguration;
            var contextProject = contextEntity as Project;
            if (contextRestApiConfiguration == null && contextProject == null)
                throw new Exception("contextEntity not set");

            if (contextProject == null)
                contextProject = contextRestApiConfiguration.Project;

            var canImport = false;
            var canExport = false;
            var importExportRights = ExportImportRightsHelper.GetContextRights(session, contextProject);
            // A null rights value leaves both flags false, which leads straight into the
            // missing-rights exception below.
            if (importExportRights != null)
            {
                canExport = ExportImportRightsHelper.IncludesValue(importExportRights.Value, NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_EXPORT);
                canImport = ExportImportRightsHelper.IncludesValue(importExportRights.Value, NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_IMPORT);
            }
            if (!canImport && !canExport)
                ExportImportRightsHelper.ThrowMissingRightsException(NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_EXPORT | NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_IMPORT);

            // The dialog data type is shared with another application. Setting Application and
            // removing every non-Jira configuration makes it list only Jira configurations.
            var result = ViewDataServiceFactory.QueryViewData<AzureRestApiSynchronizationDialogData>(session, contextProject);
            result.Application = "Jira";
            result.AvailableConfigurations.Items.RemoveAll(ac => !RestApiApplicationConstants.IsJiraConfiguration(ac.Application));
            result.HasExportRights = canExport;
            result.HasImportRights = canImport;

            if (contextRestApiConfiguration != null)
            {
                // Vorauswahl
                var viewData = result.AvailableConfigurations.Items.FirstOrDefault(ac => ac.Id == contextRestApiConfiguration.Id.ToString());
                // The match compares the view data's string Id with the configuration's
                // Id.ToString(). When the configuration was filtered out or is absent, nothing is
                // preselected and no error is raised.
                if (viewData != null)
                    viewData.IsSelectedForSync = true;
            }

            return result;
        }

        /// <summary>
        /// Returns the input dialog data with AdditionalConfiguration replaced by one "KEY - Name;"
        /// entry per project, e.g. projects ABC "Alpha" and XYZ "Beta" give "ABC - Alpha;XYZ -
        /// Beta;". InitJira later splits this string on ';'. Returns null when the input is null or
        /// its first item is not RestApiConfigurationDialogData; an empty project list throws a
        /// message key.
        /// </summary>
        public ViewData LoadProjectsFromJira(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                if (inputViewDatas != null)
                {
                    var jiraConfigurationDialogData = inputViewDatas.FirstOrDefault() as RestApiConfigurationDialogData;
                    if (jiraConfigurationDialogData != null)
                    {
                        var jiraProjects = QueryProjectsFromJiraApi(jiraConfigurationDialogData);
                        if (!jiraProjects.Any())
                            throw new Exception("_MESSAGE_|RestApiConfigurationDialog_LoadProjects_NoProjectsInJIRACloud");

                        // Cleared first so that the string holds only the projects of this query
                        // and drops any earlier configuration text.
                        jiraConfigurationDialogData.AdditionalConfiguration = "";
                        foreach (var jiraProject in jiraProjects)
                        {
                            jiraConfigurationDialogData.AdditionalConfiguration += string.Format("{0} - {1};", jiraProject.Key, jiraProject.Name);
                        }

                        return jiraConfigurationDialogData;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged here and rethrown with a bare throw, which keeps the original stack trace
                // for the caller.
                _logger.Error(ex.Message, ex);
                throw;
            }

            return null;
        }

        /// <summary>
        /// Connects with the URL, login, password and authorization kind from the dialog rather
        /// than from a stored configuration. The login is checked before projects are requested, so
        /// bad credentials surface as a dialog message key. Basic authorization picks the key that
        /// mentions a user name; every other kind picks the WithoutUserName key.
        /// </summary>
        private static List<JiraProject> QueryProjectsFromJiraApi(RestApiConfigurationDialogData dialog)
        {
            var jiraRestApi = JiraExportImportHelper.InitializeJiraConnectionWithLogging(dialog.Url, dialog.Login, dialog.Password, dialog.AuthorizationKind);

            CheckLogin(jiraRestApi, "_MESSAGE_|" + (dialog.AuthorizationKind == RestApiAuthorizationKind.Basic ? "RestApiConfigurationDialog_LoadProjects_InvalidLogin" : "RestApiConfigurationDialog_LoadProjects_InvalidLoginWithoutUserName"));
            _logger.Info("Querying projects from Jira-connection...");
            // Materialized so that callers can test Any() and then enumerate without a second
            // request to Jira.
            var jiraProjects = jiraRestApi.Project.GetAllProjects().ToList();
            _logger.Info("Projects successfully loaded.");
            return jiraProjects;
        }

        /// <summary>
        /// Throws on failure and never returns a failure value. A non-empty custom message takes
        /// precedence; otherwise the key is chosen from the connection's own authorization kind,
        /// Basic or not, and prefixed with "_MESSAGE_|".
        /// </summary>
        private static void CheckLogin(JiraRestApi jra, string customErrorMessageOnCheckFail = null)
        {
            _logger.Info("Attempting to authenticate login information in selected configurations");

            if (!jra.User.CheckLogin())
            {
                _logger.Info("Authentication failed.");
                if (!string.IsNullOrEmpty(customErrorMessageOnCheckFail))
                    throw new Exception(customErrorMessageOnCheckFail);

                string exceptionKey = jra.JiraAuthorizationKind == JiraAuthorizationKind.Basic
                    ? "RestApiConfigurationDialog_LoadProjects_InvalidLogin"
                    : "RestApiConfigurationDialog_LoadProjects_InvalidLoginWithoutUserName";

                throw new Exception("_MESSAGE_|" + exceptionKey);
            }

            _logger.Info("Authentication succeeded.");
        }

        /// <summary>
        /// Uses the session context rather than contextEntity as the project. It finds the package
        /// whose Id string equals TargetPackageId.Id and creates or reuses one child package per
        /// ';'-separated entry of AdditionalConfiguration. When the context is not a Project or no
        /// package matches, the input is returned unchanged; input that is not dialog data yields
        /// null.
        /// </summary>
        public ViewData InitJira(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                if (inputViewDatas != null)
                {
                    var inputViewData = inputViewDatas.FirstOrDefault() as RestApiConfigurationDialogData;
                    if (inputViewData != null)
                    {
                        if (SessionExtension.GetContext(session) is Project project)
                        {
                            var packages = project.Packages.ToList();
                            IPackage currentTargetPackage = null;
                            // The loop does not stop at a match, so if two packages share the id
                            // string, the last one wins.
                            foreach (var package in packages)
                                if (package.Id.ToString() == inputViewData.TargetPackageId.Id)
                                    currentTargetPackage = package;

                            if (currentTargetPackage != null)
                                UpdateOrCreatePackage(session, currentTargetPackage, inputViewData.AdditionalConfiguration.Split(';').ToList());
                        }

                        return inputViewData;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                throw;
            }

            return null;
        }

        /// <summary>
        /// One importer instance is used for all names. Only the exact empty string is skipped, so
        /// whitespace-only entries are still passed to GetOrCreateProjectPackage.
        /// </summary>
        public static void UpdateOrCreatePackage(RiaSession session, IPackage targetPackage, List<string> projectNames)
        {
            var jiraIssueImporter = new JiraImporter(false, false);
            foreach (var projectName in projectNames)
            {
                if (projectName != "")
                {
                    jiraIssueImporter.GetOrCreateProjectPackage(session, targetPackage, projectName);
                }
            }
        }

        /// <summary>
        /// Lists the Jira configurations of the session's context project, each with its entity id
        /// and name. A context that is not a Project produces an empty list rather than an error.
        /// </summary>
        public ViewData QuerySelectRestApiConfigurationDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var result = new SelectEntityNamesDialogData();

            // Alle Konfigurationen am Kontext-Projekt
            var contextRestApiConfiguration = new List<RestApiConfiguration>();
            if (SessionExtension.GetContext(session) is Project contextProject)
            {
                contextRestApiConfiguration = contextProject.GetRestApiConfigurations(session).ToList();
            }

            // Sortiert nach Name
            var restApiConfigurations = new ViewDataCollection<EntityNameViewData>();
            // Where preserves the order produced by OrderBy, so the filtered list stays sorted by
            // Name.
            foreach (var config in contextRestApiConfiguration.OrderBy(c => c.Name).Where(c => RestApiApplicationConstants.IsJiraConfiguration(c.Application)))
            {
                restApiConfigurations.Add(new EntityNameViewData { EntityId = EntityService.GetEntityId(session, config), Name = config.Name });
            }

            // Ergebnis setzen und zurückgeben
            result.EntityNames = restApiConfigurations;
            return result;
        }

        /// <summary>
        /// Builds the property mapping dialog for the configured Jira project. It validates the
        /// stored project id, connects, checks the login and loads the create metadata for that
        /// project. It then emits one artifact mapping per issue type; each holds the usable
        /// fields, then the issue key and link entries, and the status entry when the issue type's
        /// statuses are known.
        /// </summary>
        public ViewData QueryConfigurePropertyMappingsDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                // Parameter
                var restApiConfigurationDialogData = inputViewDatas.FirstOrDefault() as RestApiConfigurationDialogData;
                if (restApiConfigurationDialogData == null) // Sollte nicht vorkommen
                    return null;

                // Context-Element
                var contextElement = SessionExtension.GetContext(session);
                // A blank string, a string that does not deserialize, and a configuration without
                // ProjectId all produce the same message key, with the configuration name as
                // parameter.
                if (string.IsNullOrWhiteSpace(restApiConfigurationDialogData.AdditionalConfiguration))
                    throw new Exception(GetMessageExceptionString("JiraSynchronization_NoProjectConfigured", restApiConfigurationDialogData.Name));

                var jiraConfiguration = AdditionalRestApiConfiguration.CreateFromSerializedString(restApiConfigurationDialogData.AdditionalConfiguration);
                if (jiraConfiguration == null || string.IsNullOrWhiteSpace(jiraConfiguration.ProjectId))
                    throw new Exception(GetMessageExceptionString("JiraSynchronization_NoProjectConfigured", restApiConfigurationDialogData.Name));

                var jiraRestApi = JiraExportImportHelper.InitializeJiraConnectionWithLogging(
                    restApiConfigurationDialogData.Url, restApiConfigurationDialogData.Login, restApiConfigurationDialogData.Password, restApiConfigurationDialogData.AuthorizationKind);

                CheckLogin(jiraRestApi);

                JiraCreateMeta result;

                // Basic authorization requests create metadata by project id list; every other
                // authorization kind uses the on-premise call with the single project id.
                if (restApiConfigurationDialogData.AuthorizationKind == RestApiAuthorizationKind.Basic)
                    result = jiraRestApi.Issue.GetCreateMeta(new[] { jiraConfiguration.ProjectId }, null, null, null, true);
                else
                    result = jiraRestApi.Issue.GetCreateMetaForOnPremise(jiraConfiguration.ProjectId);


                // Thrown without a parameter, so the message names no project.
                if (result.Projects == null || !result.Projects.Any())
                    throw new Exception(GetMessageExceptionString("RestApiConfigurationDialog_Project_Not_Available"));


                var dialogData = new RestApiPropertyMappingDialogData
                {
                    ProjectName = jiraConfiguration.ProjectName,
                    Application = "Jira",
                    ArtifactMappings = new ViewDataCollection<RestApiArtifactMappingViewData>()
                };

                // Verfügbare Stereotypen auflisten
                RestApiPropertyMappingDialogHelper.AppendAvailableStereoTypes(session, contextElement, dialogData, "Jira");

                // Every available stereotype receives the extra RequirementHyperlink property, so
                // it can be chosen as a mapping target for any of them.
                foreach (var availableStereoType in dialogData.AvailableStereoTypes.Items)
                {
                    AppendRequirementHyperlinkProperty(availableStereoType);
                }

                //Richtigen Jira-Project-Treffer finden
                var selectedProject = result.Projects.FirstOrDefault(p => p.Id == jiraConfiguration.ProjectId);
                // Returns null silently when the stored project id is not among the returned
                // projects, unlike the empty-metadata case above, which throws.
                if (selectedProject == null)
                    return null;

                // Jira Statuses
                var issueTypeWithStatuses = jiraRestApi.Project.GetAllStatuses(jiraConfiguration.ProjectId)?.ToList();
                if (issueTypeWithStatuses == null)
                    return null;

                // Run for every JiraIssueType in selectedProject
                foreach (var issueType in selectedProject.IssueTypes)
                {
                    var mapping = new RestApiArtifactMappingViewData
                    {
                        SourceKey = issueType.Id,
                        SourceName = issueType.Name,
                        PropertyMappings = new ViewDataCollection<RestApiArtifactPropertyMappingViewData>()
                    };

                    // A field is skipped when its key is excluded outright, or when no property
                    // kind can be derived, i.e. it is not a fixed key and has no schema.
                    foreach (var field in issueType.Fields.Values)
                    {
                        if (InvalidMappingFieldKeys.Contains(field.FieldIdentifier))
                            continue;

                        var propertyTypeKind = GetJiraIssuePropertyTypeKind(field);
                        if (propertyTypeKind == null)
                            continue;

                        var propertyMapping = new RestApiArtifactPropertyMappingViewData
                        {
                            SourceKey = field.FieldIdentifier,
                            SourceName = field.Name,
                            PropertyTypeKind = propertyTypeKind.Value
                        };

                        // Only Enum fields get a value list. Link fields such as description or
                        // textarea custom fields are marked for one-direction synchronization.
                        if (propertyTypeKind.Value == PropertyTypeKind.Enum)
                            propertyMapping.PropertyValueMappings = GetPropertyValueMappings(jiraRestApi, field);
                        if (propertyTypeKind.Value == PropertyTypeKind.Link)
                            propertyMapping.IsSyncOnlyInOneDirection = true;

                        // Trace of the read-only rule: "labels" is always writable. A field
                        // without an operations list is read-only. Otherwise a field is read-only
                        // when it lacks "set", its key is in ReadOnlyFieldKeys, or its schema type
                        // is in ReadOnlyFieldTypes. For example, a custom field with operations
                        // ["set"] and schema type "string" stays writable, while "labels" stays
                        // writable despite its schema type "array".
                        if (field.Operations != null)
                        {
                            if (NonReadOnlyFieldKeys.Contains(field.FieldIdentifier))
                                propertyMapping.SourceIsReadOnly = false;
                            else
                                propertyMapping.SourceIsReadOnly = !field.Operations.Contains("set") || ReadOnlyFieldKeys.Contains(field.FieldIdentifier) ||
                                                                   ReadOnlyFieldTypes.Contains(field.Schema?.Type);
                        }
                        else
                        {
                            propertyMapping.SourceIsReadOnly = true;
                        }

                        mapping.PropertyMappings.Add(propertyMapping);
                    }

                    // Added after the metadata fields, so issue key and issue link appear in every
                    // issue type's mapping even though the metadata does not list them.
                    AddAdditionalFields(mapping);

                    // Matched by issue type id. An issue type without a status entry simply gets
                    // no status mapping.
                    var issueTypeWithStatus = issueTypeWithStatuses.FirstOrDefault(s => s.Id == issueType.Id);
                    if (issueTypeWithStatus != null)
                    {
                        mapping.PropertyMappings.Add(CreateCurrentStateMapping(issueTypeWithStatus, issueType));
                    }

                    dialogData.ArtifactMappings.Add(mapping);
                }

                return dialogData;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Appends two synthetic, read-only source properties: the issue key as Text and the issue
        /// links as IssueLinks.
        /// </summary>
        private void AddAdditionalFields(RestApiArtifactMappingViewData artifactMapping)
        {
            var keyField = new RestApiArtifactPropertyMappingViewData
            {
                SourceKey = "issuekey",
                SourceName = "Issue Key",
                PropertyTypeKind = PropertyTypeKind.Text,
                SourceIsReadOnly = true
            };

            artifactMapping.PropertyMappings.Add(keyField);

            var issueLinkField = new RestApiArtifactPropertyMappingViewData
            {
                SourceKey = "issuelink",
                SourceName = "Issue Link",
                PropertyTypeKind = PropertyTypeKind.IssueLinks,
                SourceIsReadOnly = true
            };

            artifactMapping.PropertyMappings.Add(issueLinkField);
        }


        /// <summary>
        /// Adds a built-in-style target that is not backed by an entity (EntityId null, IsBuiltIn
        /// false). It has Link kind and is read-only, which matches the one-direction handling of
        /// Link sources.
        /// </summary>
        private static void AppendRequirementHyperlinkProperty(AvailableStereoTypeViewData stereoTypeData)
        {
            var availablePropertyType = new AvailablePropertyTypeViewData
            {
                EntityId = null,
                Name = "RequirementHyperlink",
                LocalizationKey = "RestApiPropertyMappingDialog_ComboItem_RequirementHyperlink",
                IsBuiltIn = false,
                PropertyTypeKind = PropertyTypeKind.Link,
                IsReadOnly = true
            };
            stereoTypeData.PropertyTypes.Add(availablePropertyType);
        }

        /// <summary>
        /// Creates the mapping for the status of the Jira issue, offering the possible statuses of the issue type as values.
        /// </summary>
        private RestApiArtifactPropertyMappingViewData CreateCurrentStateMapping(JiraIssueTypeWithStatus issueTypeWithStatus, JiraIssueType issueType)
        {
            var mapping = new RestApiArtifactPropertyMappingViewData
            {
                SourceKey = "status",
                SourceName = "Status",
                PropertyTypeKind = PropertyTypeKind.Enum,
                IsState = true,
                PropertyValueMappings = new ViewDataCollection<RestApiArtifactPropertyValueMappingViewData>()
            };

            // Each status name serves as both key and display name, so value mappings refer to
            // statuses by name.
            foreach (var possibleStatus in issueTypeWithStatus.Statuses)
            {
                var propertyValueMapping = new RestApiArtifactPropertyValueMappingViewData
                {
                    SourceKey = possibleStatus.Name,
                    SourceName = possibleStatus.Name
                };
                mapping.PropertyValueMappings.Add(propertyValueMapping);
            }

            return mapping;
        }

        /// <summary>
        /// Fixed keys are resolved before the schema: the listed keys are always Text, and
        /// description and environment are always Link. Every other field is classified by its
        /// schema type.
        /// </summary>
        private static PropertyTypeKind? GetJiraIssuePropertyTypeKind(JiraFieldMeta field)
        {
            switch (field.FieldIdentifier)
            {
                case "labels":
                case "parent":
                case "components":
                case "resolution":
                case "issuelinks":
                case "fixVersions":
                case "versions":
                case "assignee":
                case "reporter":
                case "progress":
                case "project":
                case "creator":
                case "aggregateprogress":
                case "issuetype":
                    return PropertyTypeKind.Text;
                case "description":
                case "environment":
                    return PropertyTypeKind.Link;
                default:
                    return JiraIssueTypeToPropertyKind(field);
            }
        }

        /// <summary>
        /// Returns null when there is no schema, which makes the caller skip the field. Trace:
        /// "string" with a custom type ending in "textarea" gives Link, plain "string" gives Text,
        /// "option" and "priority" give Enum, "number" gives Integer, and any other type such as
        /// "array" falls back to Text.
        /// </summary>
        private static PropertyTypeKind? JiraIssueTypeToPropertyKind(JiraFieldMeta field)
        {
            var schema = field.Schema;
            if (schema == null)
                return null;
            switch (schema.Type)
            {
                case "string":
                    if (schema.Custom != null && schema.Custom.EndsWith("textarea"))
                        return PropertyTypeKind.Link;
                    else
                        return PropertyTypeKind.Text;
                case "datetime":
                    return PropertyTypeKind.DateTime;
                case "date":
                    return PropertyTypeKind.Date;
                case "option":
                case "priority":
                    return PropertyTypeKind.Enum;
                case "number":
                    return PropertyTypeKind.Integer;
                default:
                    return PropertyTypeKind.Text;
            }
        }

        /// <summary>
        /// Replaces each allowed value's Value with the priority name whose Id matches, changing
        /// the metadata objects in place. Values without a matching priority keep what they had.
        /// ToList copies only the sequence, not the values.
        /// </summary>
        private static void UpdatePriorityMetaField(JiraRestApi jiraRestApi, IEnumerable<JiraAllowedValue> allowedValues)
        {
            var priorities = jiraRestApi.JiraPriorities.GetJiraPriorities();
            foreach (var allowedValue in allowedValues.ToList())
            {
                var priority = priorities.FirstOrDefault(p => p.Id == allowedValue.Id);
                if (priority != null)
                    allowedValue.Value = priority.Name;
            }
        }

        /// <summary>
        /// Schema is non-null here, because Enum is only ever derived from the schema path.
        /// Priority values are renamed first so that the mapping keys carry priority names.
        /// </summary>
        private static ViewDataCollection<RestApiArtifactPropertyValueMappingViewData> GetPropertyValueMappings(JiraRestApi jiraRestApi, JiraFieldMeta field)
        {
            var result = new ViewDataCollection<RestApiArtifactPropertyValueMappingViewData>();
            //for priority field, the allowed values are not directly provided
            if (field.Schema.Type == "priority")
            {
                UpdatePriorityMetaField(jiraRestApi, field.AllowedValues);
            }
            GetPropertyValueMappings(result, field.AllowedValues);
            return result;
        }

        /// <summary>
        /// Flattens the allowed values depth-first, with each parent before its children. For
        /// example, option "A" with children "A1" and "A2", followed by "B", yields A, A1, A2, B. A
        /// null Value becomes an empty key and name.
        /// </summary>
        private static void GetPropertyValueMappings(ViewDataCollection<RestApiArtifactPropertyValueMappingViewData> propertyValueMappings, IEnumerable<JiraAllowedValue> allowedValues)
        {
            foreach (var allowedValue in allowedValues)
            {
                var value = allowedValue.Value != null ? allowedValue.Value.ToString() : string.Empty;
                propertyValueMappings.Add(new RestApiArtifactPropertyValueMappingViewData { SourceKey = value, SourceName = value });
                if (allowedValue.Children != null && allowedValue.Children.Any())
                {
                    GetPropertyValueMappings(propertyValueMappings, allowedValue.Children);
                }
            }
        }

        /// <summary>
        /// Trace: ("Key", "Cfg") gives "_MESSAGE_|Key|Cfg". A null, empty or whitespace parameter
        /// gives just "_MESSAGE_|Key".
        /// </summary>
        private static string GetMessageExceptionString(string exceptionKey, string parameter = null)
        {
            var result = "_MESSAGE_|" + exceptionKey;
            if (!string.IsNullOrWhiteSpace(parameter))
            {
                result += "|" + parameter;
            }
            return result;
        }

        /// <summary>
        /// Fills a project picker in which each entry's Key is the Jira project Id and its Name
        /// reads "KEY - Name". Unlike LoadProjectsFromJira, input that is not dialog data throws
        /// instead of returning null.
        /// </summary>
        public ViewData QuerySelectJiraProjectDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                // Parameter
                var jiraConfigurationDialogData = inputViewDatas.FirstOrDefault() as RestApiConfigurationDialogData;
                if (jiraConfigurationDialogData == null)
                    throw new Exception("inputViewData must be of type RestApiConfigurationDialogData");

                var jiraProjects = QueryProjectsFromJiraApi(jiraConfigurationDialogData);
                if (!jiraProjects.Any())
                    throw new Exception("_MESSAGE_|RestApiConfigurationDialog_LoadProjects_NoProjectsInJIRACloud");

                // Ergebnis setzen und zurückgeben
                var result = new SelectEntityNamesDialogData
                {
                    EntityNames = new ViewDataCollection<EntityNameViewData>()
                };

                foreach (var jiraProject in jiraProjects)
                {
                    var entityName = new EntityNameViewData();
                    entityName.Key = jiraProject.Id;
                    entityName.Name = string.Format("{0} - {1}", jiraProject.Key, jiraProject.Name);
                    result.EntityNames.Add(entityName);
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Shared by all instances and by the static helpers, which log the connection and
        /// authentication steps.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(JiraService));

        /// <summary>
        /// Fields with these keys are never offered for mapping, whatever their schema or
        /// operations.
        /// </summary>
        private static List<string> InvalidMappingFieldKeys =
            new List<string> {"attachment", "issuerestriction", "issuelinks"};

        /// <summary>
        /// Fields with these keys are read-only even when Jira reports a "set" operation, unless
        /// NonReadOnlyFieldKeys lists them.
        /// </summary>
        private static List<string> ReadOnlyFieldKeys = new List<string>
        {
            "timetracking", "sprint", "reporter", "rank", "project", "parent", "flagged", "assignee", "issuerestriction", "issuelinks", "development"
        };

        /// <summary>
        /// Compared against the field's schema type; a field with no schema never matches.
        /// </summary>
        private static List<string> ReadOnlyFieldTypes = new List<string> { "array", "option-with-child", "any" };

        /// <summary>
        /// Checked before every read-only rule, so these keys stay writable even when their schema
        /// type, such as "array", would otherwise make them read-only.
        /// </summary>
        private static List<string> NonReadOnlyFieldKeys = new List<string> { "labels" };
    }
}
