/*
 * Connects the application's requirement projects to Azure DevOps through a REST client. It builds
 * the dialogs for choosing a remote project, mapping work item types and fields, picking a
 * configuration and running a synchronization. ExecuteCommand routes each operation id to one
 * public handler. The export and import handlers check rights first. They then resolve the
 * configurations to synchronize from dialog data, the context entity or a task configuration's
 * XML. Next they run AzureDevOpsSynchronization, and finally turn its log entries and exceptions
 * into a result view in a separate session whose transaction is always rolled back.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Services;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOps;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
    public class AzureDevOpsService : IModelService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AzureDevOpsService));
        /// <summary>
        /// Rights flags checked before export or import; the dialog query also combines both with a
        /// bitwise OR when neither is held, so the missing-rights message names both.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE_EXPORT = ExportImportRights.AzureExport;
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE_IMPORT = ExportImportRights.AzureImport;

        /// <summary>
        /// Dispatches on an exact, case-sensitive string comparison of operationId, and returns
        /// whatever view data the chosen handler produces, which may be null for the two
        /// query-dialog handlers.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData outputViewData = null;

            if (operationId == "QuerySelectAzureDevOpsProjectDialog")
            {
                outputViewData = QuerySelectAzureDevOpsProjectDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryConfigurePropertyMappingsDialog")
            {
                outputViewData = QueryConfigurePropertyMappingsDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetAzureDevOpsSynchronizationDialog")
            {
                outputViewData = GetAzureDevOpsSynchronizationDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ExportToAzureDevOps")
            {
                outputViewData = ExportToAzureDevOps(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ImportFromAzureDevOps")
            {
                outputViewData = ImportFromAzureDevOps(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectRestApiConfigurationDialog")
            {
                outputViewData = QuerySelectRestApiConfigurationDialog(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any operation id not matched above ends here, so adding a new operation needs a
                // new branch in this chain.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return outputViewData;
        }

        /// <summary>
        /// Lists the remote Azure DevOps projects for the connection described by the first input
        /// view data. Returns null when there are no inputs or when the first one is not an
        /// AzureRestApiConfigurationDialogData. Later inputs are ignored.
        /// </summary>
        public ViewData QuerySelectAzureDevOpsProjectDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                if (inputViewDatas != null)
                {
                    AzureRestApiConfigurationDialogData configurationViewData = inputViewDatas.FirstOrDefault() as AzureRestApiConfigurationDialogData;
                    if (configurationViewData != null)
                    {
                        // The Url and Password of the dialog data are passed straight to the REST
                        // service factory; the project list is read with a fresh service instance
                        // on every call.
                        List<TeamProjectReference> allProjects = AzureDevOpsRestApiService.Create(configurationViewData.Url, configurationViewData.Password).ProjectService.GetProjects();

                        // An empty project list is reported as a client-localizable message key
                        // rather than an empty dialog.
                        if (!allProjects.Any())
                        {
                            throw new Exception("_MESSAGE_|" + "AzureDevOpsService_LoadProjects_NoProjects");
                        }

                        SelectEntityNamesDialogData selectEntityNamesDialogData = new SelectEntityNamesDialogData();

                        selectEntityNamesDialogData.EntityNames = new ViewDataCollection<EntityNameViewData>();

                        foreach (TeamProjectReference proj in allProjects)
                        {
                            var availableProject = new EntityNameViewData();
                            // The remote project id becomes the Key and its name the display Name,
                            // so the caller gets back the Azure id of the chosen entry.
                            availableProject.Key = proj.Id;
                            availableProject.Name = proj.Name;
                            selectEntityNamesDialogData.EntityNames.Add(availableProject);
                        }

                        return selectEntityNamesDialogData;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged here and rethrown unchanged, so the caller still sees the original
                // exception and its message key.
                _logger.Error(ex.Message, ex);
                throw;
            }
            return null;
        }

        /// <summary>
        /// Builds the mapping dialog that pairs Azure work item types and their fields with local
        /// stereotypes. The project id comes from the configuration's serialized
        /// AdditionalConfiguration. From the project's properties it reads the process id, then
        /// loads the process, its work item types and each type's fields. Returns null under the
        /// same input conditions as the project dialog.
        /// </summary>
        public ViewData QueryConfigurePropertyMappingsDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            try
            {
                if (inputViewDatas != null)
                {
                    AzureRestApiConfigurationDialogData configurationViewData = inputViewDatas.FirstOrDefault() as AzureRestApiConfigurationDialogData;
                    if (configurationViewData != null)
                    {
                        // The session context is read up front because AppendAvailableStereoTypes
                        // below needs the outer context entity to find local stereotypes.
                        IElement outerContextEntity = session.GetContext();

                        // Both a blank AdditionalConfiguration and one whose deserialized
                        // ProjectId is blank raise the same no-project message, parameterized with
                        // the configuration name.
                        if (string.IsNullOrWhiteSpace(configurationViewData.AdditionalConfiguration))
                        {
                            throw new Exception(GetMessageExceptionString("AzureSynchronization_NoProjectConfigured", configurationViewData.Name));
                        }

                        AdditionalRestApiConfiguration additionalRestApiConfiguration = AdditionalRestApiConfiguration.CreateFromSerializedString(configurationViewData.AdditionalConfiguration);

                        if (additionalRestApiConfiguration == null || string.IsNullOrWhiteSpace(additionalRestApiConfiguration.ProjectId))
                        {
                            throw new Exception(GetMessageExceptionString("AzureSynchronization_NoProjectConfigured", configurationViewData.Name));
                        }

                        AzureDevOpsRestApiService azureRestApiServices = AzureDevOpsRestApiService.Create(configurationViewData.Url, configurationViewData.Password);

                        // The process id is the value of the project property named
                        // ProcessTemplateType; a missing property or null value yields null
                        // through the null-conditional chain and is rejected just below.
                        string processId = azureRestApiServices.ProjectService.ReadProjectProperties(additionalRestApiConfiguration.ProjectId).FirstOrDefault(p => p.Name == ProjectPropertyConstants.ProcessTemplateType)?.Value?.ToString();

                        if (string.IsNullOrWhiteSpace(processId))
                        {
                            throw new Exception(GetMessageExceptionString("AzureSynchronization_AzureProcessNotFound", processId));
                        }

                        // The process is read only to show its Name in the dialog; the work item
                        // types and fields are loaded by processId afterwards.
                        Process azureProcess = azureRestApiServices.ProcessService.ReadProcess(processId);

                        RestApiPropertyMappingDialogData restApiPropertyMappingDialogData = new RestApiPropertyMappingDialogData();
                        restApiPropertyMappingDialogData.ProcessName = azureProcess.Name;
                        restApiPropertyMappingDialogData.ProjectName = additionalRestApiConfiguration.ProjectName;
                        restApiPropertyMappingDialogData.Application = "Azure DevOps";
                        restApiPropertyMappingDialogData.ArtifactMappings = new ViewDataCollection<RestApiArtifactMappingViewData>();

                        // Adds the local stereotypes the user can map to; this happens before the
                        // artifact mappings are filled, but both lists end up on the same dialog
                        // data.
                        Helper.RestApiPropertyMappingDialogHelper.AppendAvailableStereoTypes(session, outerContextEntity, restApiPropertyMappingDialogData, "Azure DevOps");

                        foreach (ProcessWorkItemType workItemType in azureRestApiServices.ProcessService.ReadWorkItemTypes(processId))
                        {
                            // Types flagged hidden by their reference name and customization are
                            // skipped entirely, so none of their fields are read from the server.
                            if (WorkItemTypeConstants.IsHiddenWorkItemTypeForMapping(workItemType.ReferenceName, workItemType.Customization) == false)
                            {
                                RestApiArtifactMappingViewData artifactMappingViewData = new RestApiArtifactMappingViewData();
                                artifactMappingViewData.SourceKey = workItemType.ReferenceName;
                                artifactMappingViewData.SourceName = workItemType.Name;
                                artifactMappingViewData.PropertyMappings = new ViewDataCollection<RestApiArtifactPropertyMappingViewData>();

                                // Fields are read twice per type: from the process by reference
                                // name, which decides which fields appear, and from the project by
                                // display name with AllowedValues expanded, which supplies
                                // picklist values. This costs two REST calls per visible work item
                                // type.
                                List<ProcessWorkItemTypeField> fieldsInProcess = azureRestApiServices.ProcessService.ReadWorkItemTypeFields(processId, workItemType.ReferenceName);
                                List<WorkItemTypeFieldWithReferences> projectFields = azureRestApiServices.ProjectService.ReadWorkItemTypeFields(additionalRestApiConfiguration.ProjectId, workItemType.Name, GetWorkItemTypeFieldsExpandLevel.AllowedValues);

                                foreach (ProcessWorkItemTypeField field in fieldsInProcess)
                                {
                                    if (WorkItemPropertyConstants.IsHiddenPropertyForMapping(field.ReferenceName, field.Customization) == false)
                                    {
                                        // Matched by ReferenceName; a process field with no
                                        // project counterpart gives null here, which
                                        // CreatePropertyMapping treats as having no allowed
                                        // values.
                                        WorkItemTypeFieldWithReferences projectField = projectFields.FirstOrDefault(f => f.ReferenceName == field.ReferenceName);

                                        // The System.State field is built from the work item
                                        // type's own States list instead of the project field's
                                        // allowed values.
                                        if (field.ReferenceName == "System.State")
                                        {
                                            artifactMappingViewData.PropertyMappings.Add(CreateCurrentStateMapping(workItemType, field));
                                        }
                                        else
                                        {
                                            artifactMappingViewData.PropertyMappings.Add(CreatePropertyMapping(workItemType, field, projectField));
                                        }
                                    }
                                }

                                restApiPropertyMappingDialogData.ArtifactMappings.Add(artifactMappingViewData);
                            }
                        }

                        return restApiPropertyMappingDialogData;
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
        /// Describes the state field as an enum whose values are the work item type's state names,
        /// each used as both key and display name. SourceIsReadOnly is left at its default here,
        /// unlike ordinary fields.
        /// </summary>
        private RestApiArtifactPropertyMappingViewData CreateCurrentStateMapping(ProcessWorkItemType workItemType, ProcessWorkItemTypeField field)
        {
            RestApiArtifactPropertyMappingViewData propertyMapping = new RestApiArtifactPropertyMappingViewData();
            propertyMapping.SourceKey = field.ReferenceName;
            propertyMapping.SourceName = field.Name;
            propertyMapping.PropertyTypeKind = PropertyTypeKind.Enum;
            propertyMapping.IsState = true;
            propertyMapping.PropertyValueMappings = new ViewDataCollection<RestApiArtifactPropertyValueMappingViewData>();

            foreach (WorkItemStateResultModel workItemState in workItemType.States)
            {
                RestApiArtifactPropertyValueMappingViewData valueMapping = new RestApiArtifactPropertyValueMappingViewData();
                valueMapping.SourceKey = workItemState.Name;
                valueMapping.SourceName = workItemState.Name;
                propertyMapping.PropertyValueMappings.Add(valueMapping);
            }

            return propertyMapping;
        }

        /// <summary>
        /// Builds one field mapping. The kind comes from the Azure field type. The field is
        /// read-only when Azure marks it so or when its type is not in the writable list. Example:
        /// an Identity field with ReadOnly false still gets SourceIsReadOnly true, because
        /// IsWritableFieldType returns false for Identity.
        /// </summary>
        private RestApiArtifactPropertyMappingViewData CreatePropertyMapping(ProcessWorkItemType workItemType, ProcessWorkItemTypeField field, WorkItemTypeFieldWithReferences projectField)
        {
            RestApiArtifactPropertyMappingViewData propertyMapping = new RestApiArtifactPropertyMappingViewData();
            propertyMapping.SourceKey = field.ReferenceName;
            propertyMapping.SourceName = field.Name;
            propertyMapping.PropertyTypeKind = GetPropertyTypeKindFromFieldType(field.Type);
            propertyMapping.SourceIsReadOnly = field.ReadOnly || IsWritableFieldType(field.Type) == false;

            // Any field whose project counterpart has at least one allowed value becomes an Enum
            // whatever its base type. Example: a PicklistInteger field with allowed values 1, 2
            // and 3 becomes an Enum with three value mappings keyed "1", "2" and "3". Read-only
            // status still follows the original field type.
            if (projectField != null && projectField.AllowedValues != null && projectField.AllowedValues.Any())
            {
                propertyMapping.PropertyTypeKind = PropertyTypeKind.Enum;
                propertyMapping.PropertyValueMappings = new ViewDataCollection<RestApiArtifactPropertyValueMappingViewData>();

                foreach (object value in projectField.AllowedValues)
                {
                    propertyMapping.PropertyValueMappings.Add(new RestApiArtifactPropertyValueMappingViewData
                    {
                        SourceKey = value.ToString(),
                        SourceName = value.ToString()
                    });
                }
            }

            return propertyMapping;
        }

        /// <summary>
        /// Maps Azure field types to local property kinds: both double types map to Decimal, both
        /// integer types to Integer, Html to XHtml, Boolean and DateTime to their counterparts.
        /// Every other type, including ones not listed, falls back to Text.
        /// </summary>
        private PropertyTypeKind GetPropertyTypeKindFromFieldType(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Boolean:
                    return PropertyTypeKind.Boolean;
                case FieldType.DateTime:
                    return PropertyTypeKind.DateTime;
                case FieldType.Double:
                    return PropertyTypeKind.Decimal;
                case FieldType.Guid:
                    return PropertyTypeKind.Text;
                case FieldType.History:
                    return PropertyTypeKind.Text;
                case FieldType.Html:
                    return PropertyTypeKind.XHtml;
                case FieldType.Identity:
                    return PropertyTypeKind.Text;
                case FieldType.Integer:
                    return PropertyTypeKind.Integer;
                case FieldType.PicklistDouble:
                    return PropertyTypeKind.Decimal;
                case FieldType.PicklistInteger:
                    return PropertyTypeKind.Integer;
                case FieldType.PicklistString:
                    return PropertyTypeKind.Text;
                case FieldType.PlainText:
                    return PropertyTypeKind.Text;
                case FieldType.String:
                    return PropertyTypeKind.Text;
                case FieldType.TreePath:
                    return PropertyTypeKind.Text;
                default:
                    return PropertyTypeKind.Text;
            }
        }

        /// <summary>
        /// Only these ten types count as writable; Guid, History, Identity, TreePath and any type
        /// not listed make the mapping read-only.
        /// </summary>
        private bool IsWritableFieldType(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Boolean:
                case FieldType.DateTime:
                case FieldType.Double:
                case FieldType.Html:
                case FieldType.Integer:
                case FieldType.PicklistDouble:
                case FieldType.PicklistInteger:
                case FieldType.PicklistString:
                case FieldType.PlainText:
                case FieldType.String:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Prepares the synchronization dialog for a project, reached either directly or through
        /// one of its REST configurations. It computes the user's export and import rights for that
        /// project and throws only when neither is held. With one right present the dialog still
        /// opens and carries both flags.
        /// </summary>
        public ViewData GetAzureDevOpsSynchronizationDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            RestApiConfiguration restApiConfiguration = contextEntity as RestApiConfiguration;
            Project project = contextEntity as Project;
            if (restApiConfiguration == null && project == null)
            {
                throw new Exception("contextEntity not set");
            }

            // When the context is a configuration, its owning project is used for both the rights
            // check and the dialog query.
            if (project == null)
            {
                project = restApiConfiguration.Project;
            }

            bool hasImportRights = false;
            bool hasExportRights = false;

            // A null rights value leaves both flags false, which leads to the missing-rights
            // exception below.
            ExportImportRights? exportImportRights = ExportImportRightsHelper.GetContextRights(session, project);

            if (exportImportRights != null)
            {
                hasExportRights = ExportImportRightsHelper.IncludesValue(exportImportRights.Value, NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE_EXPORT);
                hasImportRights = ExportImportRightsHelper.IncludesValue(exportImportRights.Value, NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE_IMPORT);
            }

            if (!hasImportRights && !hasExportRights)
            {
                ExportImportRightsHelper.ThrowMissingRightsException(NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE_EXPORT | NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE_IMPORT);
            }

            AzureRestApiSynchronizationDialogData synchronizationData = ViewDataServiceFactory.QueryViewData<AzureRestApiSynchronizationDialogData>(session, project);
            synchronizationData.Application = "Azure DevOps";
            // Configurations of other applications are removed in place from the queried list, so
            // only Azure DevOps configurations can be selected for synchronization.
            synchronizationData.AvailableConfigurations.Items.RemoveAll(ac => RestApiApplicationConstants.IsAzureDevOpsConfiguration(ac.Application) == false);
            synchronizationData.HasExportRights = hasExportRights;
            synchronizationData.HasImportRights = hasImportRights;

            // Opened from a project, nothing is preselected; opened from a configuration, that
            // configuration is marked for sync if it is in the filtered list, matched by comparing
            // its Id as a string.
            if (restApiConfiguration == null)
            {
                return synchronizationData;
            }

            // selecting additionally the restApiConfiguration we have the point from or to go
            AvailableRestApiConfigurationViewData availableConfiguration = synchronizationData.AvailableConfigurations.Items.FirstOrDefault(ac => ac.Id == restApiConfiguration.Id.ToString());
            if (availableConfiguration != null)
            {
                availableConfiguration.IsSelectedForSync = true;
            }

            return synchronizationData;
        }

        /// <summary>
        /// Runs an export after verifying the export right against the context entity. The
        /// configurations and the two flags come from GetConfigurationsForSynchronization, which
        /// throws when nothing is selected. The synchronization object both performs the work and
        /// collects the log entries and exceptions turned into the result.
        /// </summary>
        public ViewData ExportToAzureDevOps(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            bool deleteRemovedItems;
            bool onlyUpdateExistingItems;

            // Rights are verified before any configuration is loaded, so a user without the right
            // never reaches the remote service.
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE_EXPORT);

            List<RestApiConfiguration> restApiConfigurations = GetConfigurationsForSynchronization(session, contextEntity, inputViewDatas, out deleteRemovedItems, out onlyUpdateExistingItems);

            AzureDevOpsSynchronization synchronization = new AzureDevOpsSynchronization(session, restApiConfigurations, deleteRemovedItems, onlyUpdateExistingItems);
            synchronization.ExportToAzureDevOps();

            return CreateSynchronizationResult(session, synchronization);
        }

        /// <summary>
        /// Builds the result view in a new session sharing the caller's session info and identity.
        /// It uses a snapshot transaction that is rolled back in the finally block and disposed by
        /// the using block, so reading requirements for the log never writes anything.
        /// </summary>
        private AzureRestApiSynchronizationResultViewData CreateSynchronizationResult(RiaSession outerSession, AzureDevOpsSynchronization synchronization)
        {
            using (RiaSession session = new RiaSession(outerSession.SessionInfo, outerSession.Identity))
            {
                session.BeginTransaction(IsolationLevel.Snapshot);

                try
                {
                    AzureRestApiSynchronizationResultViewData viewData = new AzureRestApiSynchronizationResultViewData();

                    // The log is filled before success is decided, so the result carries the log
                    // in both the exception and the non-exception case.
                    viewData.ImportLogDialog = GetLogResult(session, synchronization.LogEntries);

                    // Any collected exception makes the run a failure and lists every message,
                    // including each nested inner exception.
                    if (synchronization.SynchronizationExceptions != null && synchronization.SynchronizationExceptions.Any())
                    {
                        viewData.Success = false;

                        viewData.ExceptionMessages = new List<String>();

                        foreach (Exception exception in synchronization.SynchronizationExceptions)
                        {
                            AddExceptionMessage(viewData.ExceptionMessages, exception);
                        }
                    }
                    else
                    {
                        // Without exceptions, the run counts as successful only if no log entry
                        // was skipped because of an error; entries skipped because of import
                        // settings do not affect success.
                        viewData.Success = synchronization.LogEntries.Any(e => e.ResultKind == RestApiSynchronisationResultKind.SkippedDueToAnError) == false;
                    }

                    return viewData;
                }
                finally
                {
                    session.Rollback();
                }
            }
        }

        /// <summary>
        /// Recurses down the InnerException chain, adding outer messages before inner ones.
        /// Example: an exception wrapping one inner exception adds two messages in that order.
        /// </summary>
        private void AddExceptionMessage(List<String> exceptionMessages, Exception exception)
        {
            exceptionMessages.Add(exception.Message);
            if (exception.InnerException != null)
            {
                AddExceptionMessage(exceptionMessages, exception.InnerException);
            }
        }

        /// <summary>
        /// Turns each synchronization log entry into a log dialog row in the same order. A row is
        /// prefilled from its requirement when one can be loaded and is otherwise initialized
        /// empty. Each row then gets a localizable text, detail messages and a color chosen by
        /// result kind.
        /// </summary>
        private ImportLogDialogData GetLogResult(RiaSession session, List<RestApiSynchronizationLogEntry> logEntries)
        {
            ImportLogDialogData exportImportLogData = ViewDataServiceFactory.QueryViewData<ImportLogDialogData>(session, null);

            Color deletedColor = ColorTranslator.FromHtml("#FFFDD033");
            Color errorColor = ColorTranslator.FromHtml("#FFF97148");
            Color notChangedColor = ColorTranslator.FromHtml("#FFE1E1E1");
            Color changedColor = ColorTranslator.FromHtml("#e2f2aa");
            Color insertedColor = ColorTranslator.FromHtml("#FFC5E6FC");

            foreach (RestApiSynchronizationLogEntry logEntry in logEntries)
            {
                Requirement requirement = null;
                // Deleted entries are never looked up, so their rows are always initialized empty
                // even when they carry a requirement id.
                if (logEntry.RequirementId != null && logEntry.ResultKind != RestApiSynchronisationResultKind.Deleted)
                {
                    requirement = EntityService.QueryEntity<Requirement>(session, logEntry.RequirementId);
                }

                // A requirement id that does not resolve to a requirement also falls back to an
                // empty initialized row.
                ImportLogEntryViewData exportImportLogEntryData = requirement != null ? ViewDataServiceFactory.QueryViewData<ImportLogEntryViewData>(session, requirement) : ViewDataServiceFactory.InitViewData<ImportLogEntryViewData>(session, null, 0, new List<Filter>());

                // The log text is produced with the given localization key for the item, so the
                // client renders it in its own language.
                exportImportLogEntryData.LogText = logEntry.ToStringForClientLocalization("AzureSynchronization_RestApiItem");

                exportImportLogEntryData.Details = logEntry.DetailMessages;

                // Each known result kind gets one of the colors defined above; any other kind
                // falls back to the color built in the default branch.
                switch (logEntry.ResultKind)
                {
                    case RestApiSynchronisationResultKind.SkippedDueToAnError:
                        exportImportLogEntryData.LogTextColor = errorColor;
                        break;
                    case RestApiSynchronisationResultKind.SkippedDueToTheImportSettings:
                        exportImportLogEntryData.LogTextColor = notChangedColor;
                        break;
                    case RestApiSynchronisationResultKind.Inserted:
                        exportImportLogEntryData.LogTextColor = changedColor;
                        break;
                    case RestApiSynchronisationResultKind.Updated:
                        exportImportLogEntryData.LogTextColor = changedColor;
                        break;
                    case RestApiSynchronisationResultKind.Unchanged:
                        exportImportLogEntryData.LogTextColor = insertedColor;
                        break;
                    case RestApiSynchronisationResultKind.Deleted:
                        exportImportLogEntryData.LogTextColor = deletedColor;
                        break;
                    default:
                        exportImportLogEntryData.LogTextColor = ColorTranslator.FromHtml("#FFFFFF");
                        break;
                }

                exportImportLogData.LogEntriesList.Add(exportImportLogEntryData);
            }

            return exportImportLogData;
        }

        /// <summary>
        /// Builds a client message string from the prefix, the key and an optional parameter.
        /// Example: key "AzureSynchronization_NoProjectConfigured" with parameter "Dev" gives
        /// "_MESSAGE_|AzureSynchronization_NoProjectConfigured|Dev".
        /// </summary>
        private static string GetMessageExceptionString(string exceptionKey, string parameter = null)
        {
            string messageKeyPrefix = "_MESSAGE_|";

            string exceptionString = string.Format("{0}{1}", messageKeyPrefix, exceptionKey);

            // A null or whitespace parameter adds no separator, so the key alone follows the
            // prefix.
            if (!string.IsNullOrWhiteSpace(parameter))
            {
                exceptionString = string.Format("{0}|{1}", exceptionString, parameter);
            }

            return exceptionString;
        }

        /// <summary>
        /// Runs an import, mirroring ExportToAzureDevOps except that it checks the import right and
        /// calls ImportFromAzureDevOps on the synchronization.
        /// </summary>
        public ViewData ImportFromAzureDevOps(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            bool deleteRemovedItems;
            bool onlyUpdateExistingItems;

            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE_IMPORT);

            List<RestApiConfiguration> restApiConfigurations = GetConfigurationsForSynchronization(session, contextEntity, inputViewDatas, out deleteRemovedItems, out onlyUpdateExistingItems);

            AzureDevOpsSynchronization synchronization = new AzureDevOpsSynchronization(session, restApiConfigurations, deleteRemovedItems, onlyUpdateExistingItems);
            synchronization.ImportFromAzureDevOps();

            return CreateSynchronizationResult(session, synchronization);
        }

        /// <summary>
        /// Resolves the configurations to synchronize and the two synchronization flags. Sources
        /// are checked in a fixed order: synchronization dialog data, then import/export dialog
        /// data, then a context configuration, then a task configuration. The first source that
        /// applies is the only one used, and an empty result throws a message exception.
        /// </summary>
        private List<RestApiConfiguration> GetConfigurationsForSynchronization(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, out bool deleteRemovedItems, out bool onlyUpdateExistingItems)
        {
            deleteRemovedItems = false;
            onlyUpdateExistingItems = false;
            List<RestApiConfiguration> restApiConfigurations = new List<RestApiConfiguration>();

            // Getting the input paramters directly with the use of the dialog
            AzureRestApiSynchronizationDialogData synchronizationDialogData = inputViewDatas != null ? inputViewDatas.OfType<AzureRestApiSynchronizationDialogData>().FirstOrDefault() : null;
            RestApiImportExportDialogData importExportDialogData = inputViewDatas != null ? inputViewDatas.OfType<RestApiImportExportDialogData>().FirstOrDefault() : null;

            // From the synchronization dialog, every configuration marked IsSelectedForSync is
            // loaded by its EntityId; none marked leaves the list empty and ends in the exception
            // below.
            if (synchronizationDialogData != null)
            {
                deleteRemovedItems = synchronizationDialogData.DeleteRemovedItems;
                onlyUpdateExistingItems = synchronizationDialogData.OnlyUpdateExistingItems;

                foreach (AvailableRestApiConfigurationViewData configurationViewData in synchronizationDialogData.AvailableConfigurations.Items.Where(c => c.IsSelectedForSync))
                {
                    RestApiConfiguration restApiConfiguration = EntityService.QueryEntity<RestApiConfiguration>(session, configurationViewData.EntityId);
                    restApiConfigurations.Add(restApiConfiguration);
                }
            }
            else if (importExportDialogData != null)
            {
                // The import/export dialog always names exactly one configuration, loaded by its
                // EntityId.
                deleteRemovedItems = importExportDialogData.DeleteRemovedItems;
                onlyUpdateExistingItems = importExportDialogData.OnlyUpdateExistingItems;
                RestApiConfiguration restApiConfiguration = EntityService.QueryEntity<RestApiConfiguration>(session, importExportDialogData.EntityId);
                restApiConfigurations.Add(restApiConfiguration);
            }
            else
            {
                // Only one configuration as context-entity? 
                RestApiConfiguration restApiConfiguration = contextEntity as RestApiConfiguration;
                // With a configuration as context entity, no dialog flags exist, so both flags
                // keep their false defaults.
                if (restApiConfiguration != null)
                {
                    restApiConfigurations.Add(restApiConfiguration);
                }
                else
                {
                    // Only the use of the widget for the import
                    ObjectifTaskConfiguration objectifTaskConfiguration = contextEntity as ObjectifTaskConfiguration;
                    // A task configuration is used only when it has a context element; its flags
                    // come from its extended XML and its configuration from that context element's
                    // entity id.
                    if (objectifTaskConfiguration != null && objectifTaskConfiguration.ContextElement != null)
                    {
                        GetSynchronizationParameterFromTaskConfigurations(objectifTaskConfiguration.ExtendedTaskConfigurationAsXml, out deleteRemovedItems, out onlyUpdateExistingItems);

                        RestApiConfiguration taskRestApiConfiguration = EntityService.QueryEntity<RestApiConfiguration>(session, objectifTaskConfiguration.ContextElement.GetEntityId(session));

                        // The configuration is accepted only when it belongs to the same project
                        // as the task configuration, so a task cannot synchronize another
                        // project's configuration.
                        if (taskRestApiConfiguration != null && taskRestApiConfiguration.Project == objectifTaskConfiguration.Project)
                        {
                            restApiConfigurations.Add(taskRestApiConfiguration);
                        }
                    }
                }
            }

            if (restApiConfigurations.Any() == false)
            {
                throw new Exception("_MESSAGE_|" + "AzureSynchronization_NoConfigurationSelected");
            }

            return restApiConfigurations;
        }

        /// <summary>
        /// Get the parameters from the TaskConfigurations XML, which we get in the timer task.
        /// </summary>
        /// <param name="extendedTaskConfigurationString">The extended task configuration as string</param>
        private static void GetSynchronizationParameterFromTaskConfigurations(string extendedTaskConfigurationString, out bool deleteRemovedItems, out bool onlyUpdateExistingItems)
        {
            // Both flags start false so that every early return or swallowed exception below
            // leaves them defined.
            deleteRemovedItems = false;
            onlyUpdateExistingItems = false;

            // The outer catch swallows anything after parsing, such as a missing attribute, which
            // makes the FirstOrDefault result null and its Value access throw. Flags already
            // parsed keep their values and the rest stay false.
            try
            {
                XDocument taskConfiguration = null;
                try
                {
                    // A null string makes the StringReader constructor throw, which the inner
                    // catch turns into an early return with both flags false.
                    using (StringReader textReader = new StringReader(extendedTaskConfigurationString))
                    {
                        XmlTextReader xmlReader = new XmlTextReader(textReader);
                        // DTD processing is prohibited and no resolver is set, so the document
                        // cannot pull in external entities or expand DTD-defined ones while being
                        // parsed.
                        xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                        xmlReader.XmlResolver = null;

                        taskConfiguration = XDocument.Load(xmlReader);
                    }
                }
                catch (Exception)
                {
                    // Be silent if no or wrong XML is delivered
                    return;
                }

                // Only a root named ObjectifTaskConfiguration with a SynchronizationSettings child
                // is read; any other shape returns with both flags false.
                if (taskConfiguration.Root != null && taskConfiguration.Root.Name == "ObjectifTaskConfiguration")
                {
                    XElement syncElement = taskConfiguration.Root.Element("SynchronizationSettings");
                    if (syncElement != null)
                    {
                        var synchronizationParameters = syncElement.Attributes().ToList();

                        // Values go through bool.TryParse, so "True" or "true" set a flag while
                        // any other text sets it false. Example: DeleteRemovedItems="true" with
                        // OnlyUpdateExistingItems="no" gives true and false.
                        bool.TryParse(synchronizationParameters.Where(x => x.Name == "DeleteRemovedItems").FirstOrDefault().Value, out deleteRemovedItems);
                        bool.TryParse(synchronizationParameters.Where(x => x.Name == "OnlyUpdateExistingItems").FirstOrDefault().Value, out onlyUpdateExistingItems);
                    }
                }
            }
            catch
            {
                // The task configuration does not supports any synchronization parameter.
            }
        }

        /// <summary>
        /// Lists the Azure DevOps configurations of the project in the session context, for a
        /// selection dialog. A context that is not a project yields an empty list rather than an
        /// error.
        /// </summary>
        public ViewData QuerySelectRestApiConfigurationDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            SelectEntityNamesDialogData selectEntityNamesDialogData = new SelectEntityNamesDialogData();

            List<RestApiConfiguration> restApiConfigurations = new List<RestApiConfiguration>();

            Project project = session.GetContext() as Project;

            if (project != null)
            {
                restApiConfigurations = project.GetRestApiConfigurations(session).ToList();
            }

            ViewDataCollection<EntityNameViewData> entityNames = new ViewDataCollection<EntityNameViewData>();
            // Sorted by name before filtering, so the dialog shows only Azure DevOps
            // configurations in alphabetical order. Each entry carries the entity id the caller
            // later passes back to load the configuration.
            foreach (RestApiConfiguration restApiConfiguration in restApiConfigurations.OrderBy(c => c.Name).Where(c => RestApiApplicationConstants.IsAzureDevOpsConfiguration(c.Application)))
            {
                entityNames.Add(new EntityNameViewData()
                {
                    EntityId = EntityService.GetEntityId(session, restApiConfiguration),
                    Name = restApiConfiguration.Name
                });
            }

            selectEntityNamesDialogData.EntityNames = entityNames;

            return selectEntityNamesDialogData;
        }
    }
}
