/*
 * Synchronizes requirements with Jira issues in both directions through one REST client, working
 * against either Jira Cloud or an on-premise server. Export builds an issue field map and rewrites
 * status, option, priority, label, hyperlink, type, project and parent values into the shapes the
 * Jira API accepts. It then sends the create or edit, applies the status by transition and writes
 * the issue key and link back onto the requirement. On Cloud, rich text becomes ADF whose embedded
 * images, collected per requirement id during RTF conversion, are uploaded as attachments;
 * on-premise, the requirement content is attached as a PDF instead. Import turns queried issues
 * into items, rebuilds dependency relationships from issue links, stores parent keys and mirrors
 * attachments into file products. TryInitRestService must set up the REST client before any other
 * call, and create metadata and per-project statuses are cached on the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Xml.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf.Attributes;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf.Nodes.TopLevelBlockNodes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.FieldDeserializers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOps;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices.Extensions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.RestApiSynchronization;

/// <summary>
/// The primary constructor passes every argument unchanged to the shared synchronization base; this
/// class adds the Jira-specific steps and the caches held in its fields.
/// </summary>
public class JiraSynchronization(
    RiaSession outerSession,
    List<RestApiConfiguration> restApiConfigurations,
    bool deleteRemovedItems,
    bool onlyUpdateExistingItems,
    string restApiReqIdPropertyName,
    string localizationKey) : RestApiSynchronizationBase.RestApiSynchronizationBase(outerSession,
    restApiConfigurations,
    deleteRemovedItems,
    onlyUpdateExistingItems,
    restApiReqIdPropertyName,
    localizationKey)
{
    /// <summary>
    /// Name of the PDF that carries the requirement content on on-premise servers; {0} is the
    /// requirement Identifier, so "R-7" gives "Description_orig_R-7.pdf". The same name is used to
    /// delete the old copy before upload and, compared case-insensitively, to skip this file when
    /// attachments are imported.
    /// </summary>
    private const string DESCRIPTION_FILENAME_FORMAT = "Description_orig_{0}.pdf";
    /// <summary>
    /// Set by TryInitRestService; the other members use it without null checks, so they rely on
    /// that call having succeeded.
    /// </summary>
    private JiraRestApi? _jiraRestApiService;
    /// <summary>
    /// Together with the project id below this forms a one-entry cache filled by GetJiraCreateMeta.
    /// </summary>
    private JiraCreateMeta? _jiraCreateItemCreateMeta;
    private string? _jiraCreateItemCreateMetaProjectId;
    /// <summary>
    /// Issue types with their statuses per project id, loaded on first use by ExtractStatusField
    /// and kept for the lifetime of this instance.
    /// </summary>
    private Dictionary<string, IEnumerable<JiraIssueTypeWithStatus>> _issueTypeWithStatusByProject = new();

    /// <summary>
    /// ADF media found during RTF conversion, keyed by requirement Id; ConvertRtf appends to it,
    /// and the create and update paths read it to upload images and to hold back media fields.
    /// Entries are not removed here.
    /// </summary>
    private Dictionary<long, List<AdfMediaInfo>> _requirementsWithAdfMediaInfos = new();

    /// <summary>
    /// Decrypts the stored password and opens the connection with the configured authorization
    /// kind; any exception is reported only as false, so the caller sees no cause.
    /// </summary>
    protected override bool TryInitRestService(RestApiConfiguration restApiConfiguration)
    {
        try
        {
            var decryptedPassword = RestApiConfigurationDialogDataService.DecryptData(restApiConfiguration.Password);
            this._jiraRestApiService = JiraExportImportHelper.InitializeJiraConnectionWithLogging(restApiConfiguration.Url, restApiConfiguration.Login,
                decryptedPassword, restApiConfiguration.AuthorizationKind.GetRestApiAuthorizationKind());
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Edits an existing issue in a fixed order: field rewrites, then on Cloud the image upload,
    /// then the edit, a fresh read of the issue, the status transition, key and link write-back,
    /// attachments and finally the deferred state event.
    /// </summary>
    protected override RestApiItem UpdateRestApiItem(RiaSession session, RestApiConfiguration configuration,
        AdditionalRestApiConfiguration additionalConfiguration, RestApiArtifactMappingConfiguration restApiItemTypeMapping,
        RestApiItem restApiItem, Requirement requirement, Dictionary<string, object> fieldsToUpdate, List<string> synchronizationMessages)
    {
        var restApiItemType = restApiItemTypeMapping.SourceName;

        var jiraIssueUpdate = new JiraIssueUpdate { Fields = fieldsToUpdate };

        // Jira does not set status through an edit, so the matching status is taken out of the
        // field map here and applied afterwards by ChangeIssueState through a transition.
        var status = this.ExtractStatusField(additionalConfiguration.ProjectId, restApiItem.TypeName, ref jiraIssueUpdate);
        this.UpdateEnumFields(additionalConfiguration.ProjectId, restApiItem.TypeName, ref jiraIssueUpdate);
        UpdateLabelsField(ref jiraIssueUpdate);
        AddRequirementHyperlinkField(session, requirement, additionalConfiguration, restApiItemType, ref jiraIssueUpdate);
        AddRequiredFieldsToIssueUpdate(additionalConfiguration, configuration, restApiItemTypeMapping, restApiItem, requirement, ref jiraIssueUpdate);
        AddParentIssueKey(requirement, configuration, additionalConfiguration.ProjectId, restApiItemType, jiraIssueUpdate);

        // Uploading first gives each collected media node its attachment Url before EditIssue
        // sends the fields; the step reads restApiItem's attachment field to reuse or delete
        // images.
        if (this._jiraRestApiService!.IsCloud)
        {
            UpdateJiraPropertiesWithAdfMedia(restApiItem, requirement, synchronizationMessages);
        }

        this._jiraRestApiService.Issue.EditIssue(restApiItem.Id, jiraIssueUpdate);
        // Re-read after the edit so the issue key written to the key and link properties comes
        // from the server.
        var updatedIssue = this._jiraRestApiService.Issue.GetIssue(restApiItem.Id);

        ChangeIssueState(restApiItem.Id, status);
        SetIssueKeyOnRequirement(session, requirement, restApiItem, updatedIssue, restApiItemTypeMapping);
        SetIssueLinkOnRequirement(session, requirement, restApiItem, updatedIssue, restApiItemTypeMapping, configuration);

        // On-premise servers get the requirement content as a PDF attachment instead of ADF
        // images.
        if (!this._jiraRestApiService.IsCloud)
        {
            UpdateJiraIssueDescriptionAttachment(session, restApiItem, requirement, synchronizationMessages);
        }

        if (configuration.IsAttachmentSynchronizationEnabled)
        {
            UpdateIssueAttachments(session, restApiItem, requirement, synchronizationMessages);
        }

        // The state change is registered as a handler and only runs when the session operation
        // completes.
        AddExportedToJiraEvent(session, requirement);

        return restApiItem;
    }

    /// <summary>
    /// Creates an issue from a requirement. Unlike the update path, images can only be uploaded
    /// once the issue exists, so on Cloud the fields holding media are left out of the create
    /// request and sent in a second edit after the upload. Returns null if the create yields no
    /// issue.
    /// </summary>
    protected override RestApiItem? CreateRestApiItem(RiaSession session, RestApiConfiguration configuration,
        AdditionalRestApiConfiguration additionalConfiguration, string restApiProjectId, RestApiArtifactMappingConfiguration restApiItemTypeMapping, Requirement requirement,
        Dictionary<string, object> fieldsToUpdate, List<string> synchronizationMessages)
    {
        var jiraIssueUpdate = new JiraIssueUpdate { Fields = fieldsToUpdate };

        var restApiItemType = restApiItemTypeMapping.SourceName;
        var status = this.ExtractStatusField(restApiProjectId, restApiItemType, ref jiraIssueUpdate);
        this.UpdateEnumFields(restApiProjectId, restApiItemType, ref jiraIssueUpdate);
        UpdateLabelsField(ref jiraIssueUpdate);
        AddRequirementHyperlinkField(session, requirement, additionalConfiguration, restApiItemType, ref jiraIssueUpdate);
        this.AddRequiredFieldsToIssueUpdate(requirement, configuration, restApiProjectId, restApiItemTypeMapping, ref jiraIssueUpdate);
        AddParentIssueKey(requirement, configuration, restApiProjectId, restApiItemType, jiraIssueUpdate);

        var descriptionAttachments = new Dictionary<string, object>();

        // Fields are grouped by SourceKey so a field with several images is moved once; for
        // example two images in "description" give one group, and that field's ADF value is parked
        // in descriptionAttachments and removed from the create request.
        if (this._jiraRestApiService!.IsCloud && this._requirementsWithAdfMediaInfos.TryGetValue(requirement.Id, out var adfMediaInfos))
        {
            foreach (var adfMediaInfo in adfMediaInfos.GroupBy(m => m.SourceKey))
            {
                descriptionAttachments.Add(adfMediaInfo.Key, jiraIssueUpdate.Fields[adfMediaInfo.Key]);
                jiraIssueUpdate.Fields.Remove(adfMediaInfo.Key);
            }
        }

        JiraIssue createdIssue;
        try
        {
            createdIssue = this._jiraRestApiService.Issue.CreateIssue(jiraIssueUpdate);
            // The create response is re-read to get the full issue, then only the required fields
            // are deserialized into its field map.
            createdIssue = this._jiraRestApiService.Issue.GetIssue(createdIssue.Id);
            createdIssue.Fields = JiraFieldsDeserializer.DeserializeRequiredFields(createdIssue);
        }
        catch (Exception ex)
        {
            // For sub-task types a 404 or 400 from Jira is reported with a dedicated message
            // naming the requirement; every other failure is thrown on.
            if (this.IsSubTaskType(restApiProjectId, restApiItemType))
            {
                if (ex is JiraRequestException jEx)
                {
                    if (jEx?.StatusCode == HttpStatusCode.NotFound || jEx?.StatusCode == HttpStatusCode.BadRequest)
                    {
                        throw new Exception(GetMessageExceptionString("JiraSynchronization_Export_Error_SubTask_NotFoundException", requirement.Name));
                    }
                }
            }

            throw ex;
        }


        if (createdIssue is null)
        {
            return null;
        }

        ChangeIssueState(createdIssue?.Id, status);
        // The new issue is wrapped as an item so the key, link and attachment steps share the code
        // used for updates.
        var createdIssueAsRestApiItem = IssueToRestApiItem(createdIssue);
        SetIssueKeyOnRequirement(session, requirement, createdIssueAsRestApiItem, createdIssue, restApiItemTypeMapping);
        SetIssueLinkOnRequirement(session, requirement, createdIssueAsRestApiItem, createdIssue, restApiItemTypeMapping, configuration);

        if (!this._jiraRestApiService.IsCloud)
        {
            UpdateJiraIssueDescriptionAttachment(session, createdIssueAsRestApiItem, requirement, synchronizationMessages);
        }

        // Order matters here: the upload step fills the Urls of the media nodes, and only then are
        // the parked ADF fields written to the issue with a second edit.
        if (this._jiraRestApiService.IsCloud)
        {
            UpdateJiraPropertiesWithAdfMedia(createdIssueAsRestApiItem, requirement, synchronizationMessages);

            this._jiraRestApiService.Issue.EditIssue(createdIssueAsRestApiItem.Id, new JiraIssueUpdate { Fields = descriptionAttachments });
        }

        if (configuration.IsAttachmentSynchronizationEnabled)
        {
            UpdateIssueAttachments(session, createdIssueAsRestApiItem, requirement, synchronizationMessages);
        }

        AddExportedToJiraEvent(session, requirement);

        return createdIssueAsRestApiItem;
    }

    /// <summary>
    /// Loads every issue of the configured project with the JQL "project = &lt;ProjectId&gt;",
    /// asking for all fields and the rendered fields; for project id 10000 the query is "project =
    /// 10000". The issues are then converted to items with required-only or full field
    /// deserialization.
    /// </summary>
    protected override IEnumerable<RestApiItem> QueryRestApiItems(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfiguration,
        bool onlyDeserializeRequiredFields)
    {
        var rawIssues = this._jiraRestApiService.Search.GetAllIssues($"project = {restApiConfiguration.ProjectId}", ["*all"], ["renderedFields"]).ToList();
        return this.IssuesToRestApiItems(session, configuration, restApiConfiguration, rawIssues, onlyDeserializeRequiredFields);
    }

    /// <summary>
    /// Returns the project's items as QueryRestApiItems does and additionally runs each mapping's
    /// own JQL query, reporting the returned ids per source type name through the out dictionary.
    /// Mappings without a query string are left out of the dictionary; a failing query is rethrown
    /// as a localized error naming the type and Jira's message.
    /// </summary>
    protected override IEnumerable<RestApiItem> QueryRestApiItemsWithQueryStrings(RiaSession session, RestApiConfiguration configuration,
        AdditionalRestApiConfiguration restApiConfiguration, out Dictionary<string, IEnumerable<string>> apiTypesWithQueriedApiItemsIds)
    {
        apiTypesWithQueriedApiItemsIds = new Dictionary<string, IEnumerable<string>>();
        var items = this.QueryRestApiItems(session, configuration, restApiConfiguration, false);

        // Keys are the mappings' SourceName values, values their JQL text.
        foreach (var entry in restApiConfiguration.ArtifactMappings.ToDictionary(m => m.SourceName, m => m.QueryString))
        {
            var typeKey = entry.Key;
            var queryString = entry.Value;
            if (string.IsNullOrEmpty(queryString))
            {
                continue;
            }
            try
            {
                var queriedItems = this._jiraRestApiService.Search.GetAllIssues(queryString, ["*all"]).ToList();
                // The stored ids are a lazy Select over the already materialized list.
                apiTypesWithQueriedApiItemsIds.Add(typeKey, queriedItems.Select(i => i.Id));
            }
            catch (Exception ex)
            {
                throw new Exception(GetMessageExceptionString("JiraSynchronization_Import_Error_BadJQLQuery", typeKey, ex.Message));
            }
        }

        return items;
    }

    protected override void CheckLogin(RestApiConfiguration restApiConfiguration)
    {
        // Delegates the credential check to the shared helper, using the client set up at
        // initialization.
        JiraExportImportHelper.CheckLogin(this._jiraRestApiService, restApiConfiguration);
    }

    /// <summary>
    /// Fails with a localized error when no project visible to the login has the configured project
    /// id; projects are compared by Id only.
    /// </summary>
    protected override void CheckProjectAccess(RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfigurationData)
    {
        var jiraProject = this._jiraRestApiService.Project.GetAllProjects().FirstOrDefault(p => p.Id == restApiConfigurationData.ProjectId);

        if (jiraProject == null)
        {
            throw new Exception(GetMessageExceptionString("RestApiSynchronizationDialog_Synchronize_ProjectNotAvailable", configuration.Name));
        }
    }

    /// <summary>
    /// The create metadata is cached for the last project id passed; a call with another project
    /// id fetches it again.
    /// </summary>
    private JiraCreateMeta GetJiraCreateMeta(string restApiProjectId)
    {
        if (this._jiraCreateItemCreateMeta == null || this._jiraCreateItemCreateMetaProjectId != restApiProjectId)
        {
            // Cloud and on-premise servers expose create metadata through different calls; the
            // Cloud call is made for this single project id.
            if (this._jiraRestApiService!.IsCloud)
            {
                this._jiraCreateItemCreateMeta = this._jiraRestApiService.Issue.GetCreateMeta([restApiProjectId], null, null, null,
                    true);
            }
            else
            {
                this._jiraCreateItemCreateMeta = this._jiraRestApiService.Issue.GetCreateMetaForOnPremise(restApiProjectId);
            }
            // Remembering the id makes repeated calls for the same project reuse the cached
            // metadata.
            this._jiraCreateItemCreateMetaProjectId = restApiProjectId;
        }

        return this._jiraCreateItemCreateMeta;
    }

    /// <summary>
    /// Writes the issue key into the property mapped to the pseudo source key "issuekey"; built-in
    /// and user-defined target properties go through different base helpers, and nothing happens
    /// when no such mapping exists.
    /// </summary>
    private void SetIssueKeyOnRequirement(RiaSession session, Requirement requirement, RestApiItem apiItem, JiraIssue createdIssue,
        RestApiArtifactMappingConfiguration mapping)
    {
        var prop = mapping.PropertyMappings.FirstOrDefault(m => m.SourceKey == "issuekey");

        if (prop == null)
        {
            return;
        }

        var project = session.GetContext(requirement.Instance.CastToIElement()) as Project;

        if (prop.MappedPropertyIsBuiltIn)
        {
            UpdateBuiltInPropertyValue(session, project, requirement, apiItem, prop, createdIssue.Key);
        }
        else
        {
            UpdateUserDefinedPropertyValue(session, project, requirement, prop, createdIssue.Key);
        }
    }

    /// <summary>
    /// Works like SetIssueKeyOnRequirement for the pseudo key "issuelink", but the value written is
    /// a link built from the configured server Url and the issue key.
    /// </summary>
    private void SetIssueLinkOnRequirement(RiaSession session, Requirement requirement, RestApiItem apiItem, JiraIssue issue,
        RestApiArtifactMappingConfiguration mapping, RestApiConfiguration configuration)
    {
        var prop = mapping.PropertyMappings.FirstOrDefault(m => m.SourceKey == "issuelink");

        if (prop == null)
        {
            return;
        }

        var project = session.GetContext(requirement.Instance.CastToIElement()) as Project;
        var issueLink = JiraExportImportHelper.CreateLinkToIssue(configuration.Url, issue.Key);

        if (prop.MappedPropertyIsBuiltIn)
        {
            UpdateBuiltInPropertyValue(session, project, requirement, apiItem, prop, issueLink);
        }
        else
        {
            UpdateUserDefinedPropertyValue(session, project, requirement, prop, issueLink);
        }
    }

    /// <summary>
    /// Looks up the issue type by exact name in the first project of the cached create metadata,
    /// which was fetched for projectId alone; a missing type or a null Subtask flag counts as not a
    /// sub-task.
    /// </summary>
    private bool IsSubTaskType(string projectId, string issueTypeName)
    {
        var createMetas = this.GetJiraCreateMeta(projectId);

        if (createMetas == null)
        {
            return false;
        }


        var issueType = createMetas.Projects?.FirstOrDefault()?.IssueTypes?.FirstOrDefault(it => it.Name == issueTypeName);
        return issueType != null && issueType.Subtask == true;
    }

    /// <summary>
    /// Requirements hold labels as one pipe-separated string while Jira expects a list:
    /// "ui|backend" becomes ["ui", "backend"]. An empty string or any non-string value becomes an
    /// empty list, which clears the labels; without a "labels" entry the field map is left alone.
    /// </summary>
    private static void UpdateLabelsField(ref JiraIssueUpdate jiraIssueUpdate)
    {
        if (!jiraIssueUpdate.Fields.TryGetValue("labels", out var labelsField))
        {
            return;
        }

        if (labelsField is not string labels || string.IsNullOrEmpty(labels))
        {
            jiraIssueUpdate.Fields["labels"] = new List<string>();
            return;
        }

        List<string> labelsList = labels.Split('|').ToList();

        jiraIssueUpdate.Fields["labels"] = labelsList;
    }

    /// <summary>
    /// Adds a link back to the requirement into the Jira field mapped to the property name
    /// "RequirementHyperlink". It does nothing when no web service Url is configured, when the
    /// issue type has no mapping or when that property is not mapped; an existing value for the
    /// field is overwritten.
    /// </summary>
    private void AddRequirementHyperlinkField(RiaSession session, Requirement requirement, AdditionalRestApiConfiguration additionalConfiguration,
        string restApiItemTypeName, ref JiraIssueUpdate fieldsToUpdate)
    {
        if (string.IsNullOrEmpty(CurrentEndpoint.WebServiceUrl))
        {
            return;
        }

        var mapping = additionalConfiguration.ArtifactMappings.FirstOrDefault(m => m.SourceName == restApiItemTypeName);

        if (mapping == null)
        {
            return;
        }

        var propertyMapping = mapping.PropertyMappings.FirstOrDefault(m => m.MappedPropertyName == "RequirementHyperlink");

        if (propertyMapping == null)
        {
            return;
        }

        LinkCreator.TryCreateHyperlink(session, requirement.Instance, session.GetDatabaseUser(), out var hyperlink);

        // Cloud rich text fields take an ADF document, while on-premise fields take the plain link
        // string.
        object content = this._jiraRestApiService!.IsCloud ? CreateRequirementHyperlinkAsAdf(hyperlink) : hyperlink;

        var restApiPropertyType = propertyMapping.SourceKey;

        if (fieldsToUpdate.Fields.ContainsKey(restApiPropertyType))
        {
            fieldsToUpdate.Fields[restApiPropertyType] = content;
        }
        else
        {
            fieldsToUpdate.AddItemToFields(restApiPropertyType, content);
        }
    }

    /// <summary>
    /// Builds a document with one paragraph holding the text "Weblink", whose link mark points at
    /// the requirement hyperlink.
    /// </summary>
    private static AdfDoc CreateRequirementHyperlinkAsAdf(string hyperlink)
    {
        var rootNode = new AdfDoc();

        var paragraph = new AdfParagraph();
        rootNode.Content.Add(paragraph);

        var text = new AdfText();
        text.Text = "Weblink";
        paragraph.Content.Add(text);

        text.Marks.Add(new AdfLink
        {
            Attributes = new AdfLinkAttributes
            {
                Href = hyperlink
            }
        });

        return rootNode;
    }

    /// <summary>
    /// Rewrites plain values into the objects Jira expects for typed fields, using the field schema
    /// of the issue type from the create metadata. A field of schema type "option" with value
    /// "High" becomes an option value with Value "High", a "priority" field becomes a priority with
    /// Name "High"; fields the issue type does not describe stay as they are.
    /// </summary>
    private void UpdateEnumFields(string restApiProjectId, string restApiItemType, ref JiraIssueUpdate jiraIssueUpdate)
    {
        var createMetas = this.GetJiraCreateMeta(restApiProjectId);

        if (createMetas == null)
        {
            return;
        }

        var issueType = createMetas.Projects?.FirstOrDefault()?.IssueTypes?.FirstOrDefault(it => it.Name == restApiItemType);

        if (issueType?.Fields == null)
        {
            return;
        }

        // Iterating over a copy allows values in jiraIssueUpdate.Fields to be replaced inside the
        // loop.
        foreach (var itemField in jiraIssueUpdate.Fields.ToList())
        {
            if (!issueType.Fields.TryGetValue(itemField.Key, out var issueTypeField))
            {
                continue;
            }

            if (issueTypeField.Schema?.Type == "option")
            {
                jiraIssueUpdate.Fields[itemField.Key] = new JiraOptionValue { Value = itemField.Value.ToString() };
            }

            if (issueTypeField.Schema?.Type == "priority")
            {
                jiraIssueUpdate.Fields[itemField.Key] = new JiraPriority { Name = itemField.Value.ToString() };
            }
        }
    }

    /// <summary>
    /// Takes the status name from the field map and resolves it to a Jira status of the issue type.
    /// The type name is compared ignoring case but the status name exactly, so "Done" does not
    /// match "done". The "status" entry is removed only when the issue type is found, and the
    /// result is null if no status has that name.
    /// </summary>
    private JiraStatus? ExtractStatusField(string restApiProjectId, string restApiItemType, ref JiraIssueUpdate jiraIssueUpdate)
    {
        if (!jiraIssueUpdate.Fields.TryGetValue("status", out var statusField))
        {
            return null;
        }

        if (statusField is not string statusName || string.IsNullOrEmpty(statusName))
        {
            return null;
        }

        if (!this._issueTypeWithStatusByProject.ContainsKey(restApiProjectId))
        {
            // Statuses are loaded once per project and then served from the cache.
            this._issueTypeWithStatusByProject[restApiProjectId] = this._jiraRestApiService.Project.GetAllStatuses(restApiProjectId);
        }

        var issueTypeWithStatuses =
            this._issueTypeWithStatusByProject[restApiProjectId].FirstOrDefault(it => string.Equals(it.Name, restApiItemType,
                StringComparison.OrdinalIgnoreCase));

        if (issueTypeWithStatuses == null)
        {
            return null;
        }

        jiraIssueUpdate.Fields.Remove("status");
        return issueTypeWithStatuses.Statuses.FirstOrDefault(s => s.Name == statusName);
    }

    /// <summary>
    /// Moves the issue to the target status using a transition offered from its current state whose
    /// destination id equals the status id. Only direct transitions are searched, so a status
    /// reachable only through intermediate states raises an error whose text has the form
    /// "&lt;message&gt;|&lt;issueId&gt;|&lt;statusName&gt;", for example "...|10042|Done".
    /// </summary>
    private void ChangeIssueState(string issueId, JiraStatus? newState)
    {
        // A null status means no status was mapped or resolved, so the issue keeps its current
        // state.
        if (newState == null || string.IsNullOrEmpty(issueId))
        {
            return;
        }

        var neededTransition = this._jiraRestApiService.Issue.GetTransitions(issueId)
            .Transitions.FirstOrDefault(state => state.To.Id == newState.Id);

        if (neededTransition == null)
        {
            _logger.ErrorFormat("Could not change status of issue {0}. No transition to {1} status exist.", issueId, newState.Name);
            throw new Exception(
                $"{GetMessageExceptionString("JIRA_Export_Error_StatusChange_NoTransition_To")}|{issueId}|{newState.Name}");
        }

        var issueUpdateWithTransition = new JiraIssueUpdate { Transition = neededTransition };

        this._jiraRestApiService.Issue.DoTransition(issueId, issueUpdateWithTransition);
    }

    /// <summary>
    /// Sets the issue type from the mapping's SourceKey id and the project from the additional
    /// configuration, overwriting any mapped values, and falls back to the item's current name for
    /// the summary when no summary is mapped.
    /// </summary>
    private static void AddRequiredFieldsToIssueUpdate(AdditionalRestApiConfiguration additionalConfiguration, RestApiConfiguration configuration,
        RestApiArtifactMappingConfiguration restApiItemTypeMapping, RestApiItem restApiItem, Requirement requirement, ref JiraIssueUpdate jiraIssueUpdate)
    {
        var issueType = new JiraIssueType { Id = restApiItemTypeMapping.SourceKey };

        if (jiraIssueUpdate.Fields.ContainsKey("issuetype"))
        {
            jiraIssueUpdate.Fields["issuetype"] = issueType;
        }
        else
        {
            jiraIssueUpdate.AddItemToFields("issuetype", issueType);
        }

        var project = new JiraProject { Id = additionalConfiguration.ProjectId };

        if (jiraIssueUpdate.Fields.ContainsKey("project"))
        {
            jiraIssueUpdate.Fields["project"] = project;
        }
        else
        {
            jiraIssueUpdate.AddItemToFields("project", project);
        }

        if (!jiraIssueUpdate.Fields.Keys.Contains("summary"))
        {
            jiraIssueUpdate.AddItemToFields("summary", restApiItem.Name);
        }
    }

    /// <summary>
    /// Create-time counterpart: the issue type comes from the mapping's SourceKey, the project from
    /// the target project id, and a missing summary falls back to the requirement name.
    /// </summary>
    private void AddRequiredFieldsToIssueUpdate(Requirement requirement, RestApiConfiguration configuration, string projectId,
        RestApiArtifactMappingConfiguration restApiItemTypeMapping, ref JiraIssueUpdate jiraIssueUpdate)
    {
        var issueType = new JiraIssueType { Id = restApiItemTypeMapping.SourceKey };
        jiraIssueUpdate.AddItemToFields("issuetype", issueType);

        var project = new JiraProject { Id = projectId };
        jiraIssueUpdate.AddItemToFields("project", project);

        if (!jiraIssueUpdate.Fields.Keys.Contains("summary"))
        {
            jiraIssueUpdate.AddItemToFields("summary", requirement.Name);
        }
    }

    /// <summary>
    /// Sub-task issues need a parent, so for a sub-task type without a mapped "parent" field the
    /// key is read from the requirement's "ParentIssueKey" property, written on import by
    /// SetParentIssueKey, or else from a "parent" property. If both are empty the export of this
    /// requirement fails with a localized error; other issue types are left unchanged.
    /// </summary>
    private void AddParentIssueKey(Requirement requirement, RestApiConfiguration configuration, string projectId, string issueTypeName,
        JiraIssueUpdate jiraIssueUpdate)
    {
        if (jiraIssueUpdate.Fields.Keys.Contains("parent"))
        {
            return;
        }
        var createMetas = this.GetJiraCreateMeta(projectId);

        if (createMetas == null)
        {
            return;
        }

        var issueType = createMetas.Projects?.FirstOrDefault()?.IssueTypes?.FirstOrDefault(it => it.Name == issueTypeName);

        if (issueType == null || issueType.Subtask != true)
        {
            return;
        }

        var parentIssueKey = requirement.Instance.CastToIElement()
            .GetPropertyValueAsString("ParentIssueKey", configuration.Project);

        if (string.IsNullOrEmpty(parentIssueKey))
        {
            parentIssueKey = requirement.Instance.CastToIElement()
                .GetPropertyValueAsString("parent", configuration.Project);
            if (string.IsNullOrEmpty(parentIssueKey))
            {
                throw new Exception(GetMessageExceptionString("JiraSynchronization_Export_Error_Parent_NotFound", requirement.Name));
            }
        }

        var parentIssue = new JiraIssue { Key = parentIssueKey };
        jiraIssueUpdate.AddItemToFields("parent", parentIssue);
    }

    /// <summary>
    /// Deletes the issue and records a Deleted log entry; a failure is recorded as a
    /// synchronization exception plus a skipped log entry and is not thrown on, so the remaining
    /// items continue.
    /// </summary>
    protected override void DeleteRestApiItem(RiaSession session, AdditionalRestApiConfiguration restApiConfiguration, RestApiItem restApiItem)
    {
        try
        {
            _logger.DebugFormat("Deleting Jira Issue {0}.", restApiItem.Id);
            this._jiraRestApiService.Issue.DeleteIssue(restApiItem.Id, true);
            AddLogEntry(session, false, null, restApiItem, RestApiSynchronisationResultKind.Deleted, null);
        }
        catch (Exception ex)
        {
            var warning = GetMessageExceptionString("JiraSynchronization_Export_Error_Delete_Failed", restApiItem.Id.ToString());
            AddSynchronizationException(warning, ex);
            AddLogEntry(session, false, null, restApiItem, RestApiSynchronisationResultKind.SkippedDueToAnError, [warning, ex.Message], ex);
        }
    }

    /// <summary>
    /// Fetches the create metadata once for the whole list, directly rather than through the cache,
    /// and fills each issue's field map either with the required fields only or with the full
    /// deserialization, which also receives the connection's credentials and the Cloud flag.
    /// </summary>
    private List<RestApiItem> IssuesToRestApiItems(RiaSession session, RestApiConfiguration configuration, AdditionalRestApiConfiguration restApiConfiguration,
        IEnumerable<JiraIssue> issues, bool onlyDeserializeRequiredFields)
    {
        var createMetas = this._jiraRestApiService.IsCloud
            ? this._jiraRestApiService.Issue.GetCreateMeta([restApiConfiguration.ProjectId], null, null, null, true)
            : this._jiraRestApiService.Issue.GetCreateMetaForOnPremise(restApiConfiguration.ProjectId);

        var restApiItems = new List<RestApiItem>();

        foreach (var issue in issues)
        {
            if (onlyDeserializeRequiredFields)
            {
                issue.Fields = JiraFieldsDeserializer.DeserializeRequiredFields(issue);
            }
            else
            {
                issue.Fields = JiraFieldsDeserializer.DeserializeFields(session, configuration, issue, createMetas,
                    restApiConfiguration, this._jiraRestApiService.GetAuthorizationWithCredentialsFromConnection(), this._jiraRestApiService.IsCloud);
            }

            restApiItems.Add(IssueToRestApiItem(issue));
        }

        return restApiItems;
    }

    /// <summary>
    /// Mirrors the requirement's attached files into the issue. Each attached file is uploaded and
    /// its new Jira id stored in the "JiraId" property, after which Jira attachments whose ids are
    /// no longer stored are deleted. The item's attachment list is not refreshed after the upload,
    /// so a file stored under id 100 and uploaded again as 205 has its old copy 100 deleted.
    /// </summary>
    private void UpdateIssueAttachments(RiaSession session, RestApiItem restApiItem, Requirement requirement, List<string> synchronizationMessages)
    {
        var requirementAttachRship = session.GetGlobalStereoTypeByType(typeof(RequirementAttachRship));

        if (requirementAttachRship == null)
        {
            throw new Exception(GetMessageExceptionString("Synchronization_Error_StereoTypeNotFound", "FileProduct"));
        }

        var context = session.GetContext(requirement.Instance.CastToIElement());
        // The property type is created on demand in the requirement's context so the JiraId writes
        // below have a target.
        requirementAttachRship.GetOrCreatePropertyType(session, "JiraId", PropertyTypeType.PTT_STRINGPROPERTY, context);

        foreach (var attachRship in requirement.RequirementAttachRships)
        {
            this.UpdateJiraIssueAttachments(session, restApiItem, attachRship, context, synchronizationMessages);
        }

        this.RemoveUnsynchronizedIssueAttachments(restApiItem, requirement, context);
    }

    private void UpdateJiraIssueAttachments(RiaSession session, RestApiItem restApiItem, RequirementAttachRship attachRship, IElement context,
        List<string> synchronizationMessages)
    {
        var fileProduct = attachRship.FileProduct;

        using (var requirementFile = fileProduct.GetFileStream("Content", false, FileAccess.Read))
        {
            var jiraIssueCreated = this._jiraRestApiService!.Issue.AddJiraAttachment(restApiItem.Id, fileProduct.Name, requirementFile)?.FirstOrDefault();

            if (jiraIssueCreated == null)
            {
                synchronizationMessages.Add("_MESSAGE_|JiraSynchronization_Export_Error_AttachmentNotCreated|" + fileProduct.Name);
                return;
            }

            attachRship.CastToIElement().SetPropertyValueAsString(session, "JiraId", jiraIssueCreated.Id, context);
        }
    }

    /// <summary>
    /// Converts the requirement's RTF content to PDF, deletes the earlier description PDF of the
    /// same name and uploads the new one unless the PDF is empty; a failed upload becomes a
    /// synchronization message rather than an error.
    /// </summary>
    private void UpdateJiraIssueDescriptionAttachment(RiaSession session, RestApiItem restApiItem, Requirement requirement,
        List<string> synchronizationMessages)
    {
        using (var fileStream = RtfConverter.ConvertToPdf(requirement.Content))
        {
            this.RemoveDescriptionAttachment(restApiItem, requirement);
            if (fileStream.Length != 0)
            {
                // The stream is rewound so the upload starts at the first byte.
                fileStream.Position = 0;
                var jiraIssueCreated =
                    this._jiraRestApiService!.Issue.AddJiraAttachment(restApiItem.Id, string.Format(DESCRIPTION_FILENAME_FORMAT, requirement.Identifier),
                        fileStream)?.FirstOrDefault();

                if (jiraIssueCreated == null)
                {
                    synchronizationMessages.Add("_MESSAGE_|JiraSynchronization_Export_Error_DescriptionAttachmentNotCreated");
                }
            }
        }
    }

    /// <summary>
    /// Brings the issue's embedded image attachments in line with the media collected for the
    /// requirement. Image attachments whose names are not among the media are deleted; a media item
    /// whose file name already exists reuses that attachment's content Url, and the others are
    /// uploaded. With existing images A and B and media B and C, A is deleted, B reused and C
    /// uploaded.
    /// </summary>
    private void UpdateJiraPropertiesWithAdfMedia(RestApiItem restApiItem, Requirement requirement,
        List<string> synchronizationMessages)
    {
        if (!this._requirementsWithAdfMediaInfos.TryGetValue(requirement.Id, out var adfMediaInfos))
        {
            return;
        }

        object? jiraAttachments = null;
        // Comparing with true also returns early when the item has no field map at all.
        if (restApiItem.Fields?.TryGetValue("attachment", out jiraAttachments) != true)
        {
            return;
        }

        // Only attachments whose file name starts with the ADF image prefix belong to this step;
        // other attachments are handled by the attachment synchronization.
        var existingMediaAttachments =
            (jiraAttachments as IEnumerable<JiraAttachment>)?.Where(a => a?.FileName?.StartsWith(AdfConverterConstants.ImagePrefix) == true);

        if (existingMediaAttachments != null)
        {
            foreach (var existingEmbeddedImage in existingMediaAttachments)
            {
                if (existingEmbeddedImage == null)
                {
                    continue;
                }

                if (adfMediaInfos.Any(i => i.FileName == existingEmbeddedImage.FileName))
                {
                    continue;
                }

                try
                {
                    // Deletion errors are ignored, so one stale image does not stop the processing
                    // of the rest.
                    this._jiraRestApiService!.JiraAttachment.DeleteAttachment(existingEmbeddedImage.Id);
                }
                catch
                {
                }
            }
        }

        foreach (var adfMediaInfo in adfMediaInfos)
        {
            // Media without attributes have nowhere to store a Url and are skipped.
            if (adfMediaInfo.AdfMediaNode?.Attributes == null)
            {
                continue;
            }

            var attachment = existingMediaAttachments?.FirstOrDefault(i => i.FileName == adfMediaInfo.FileName);

            if (attachment is not null)
            {
                adfMediaInfo.AdfMediaNode.Attributes.Url = attachment.Content;
                continue;
            }

            using (var adfMediaContent = new MemoryStream(adfMediaInfo.Content))
            {
                var jiraIssueCreated =
                    this._jiraRestApiService!.Issue.AddJiraAttachment(restApiItem.Id, adfMediaInfo.FileName, adfMediaContent)?.FirstOrDefault();

                if (jiraIssueCreated is not null)
                {
                    adfMediaInfo.AdfMediaNode.Attributes.Url = jiraIssueCreated.Content;
                }
                else
                {
                    // Unlike a failed file attachment, which only adds a message, a failed image
                    // upload throws a localized error naming the file.
                    throw new Exception(GetMessageExceptionString("JiraSynchronization_Export_Error_AdfMediaAttachmentNotCreated", adfMediaInfo.FileName));
                }
            }
        }
    }

    /// <summary>
    /// Deletes Jira attachments that no relationship of the requirement claims through its stored
    /// JiraId; embedded images, whose names start with the ADF image prefix, are left to
    /// UpdateJiraPropertiesWithAdfMedia. Deletion errors are ignored.
    /// </summary>
    private void RemoveUnsynchronizedIssueAttachments(RestApiItem jiraIssue, Requirement requirement, IElement context)
    {
        if (jiraIssue.Fields == null || !jiraIssue.Fields.ContainsKey("attachment"))
        {
            return;
        }

        if (jiraIssue.Fields["attachment"] is not IEnumerable<JiraAttachment> jiraAttachments || !jiraAttachments.Any())
        {
            return;
        }

        foreach (var attachment in jiraAttachments)
        {
            if (attachment.FileName?.StartsWith(AdfConverterConstants.ImagePrefix) == true)
            {
                continue;
            }

            // The stored ids are read again for every attachment, in the requirement's context.
            if (!requirement.RequirementAttachRships.Select(r => r.CastToIElement().GetPropertyValueAsString("JiraId", context)).Contains(attachment.Id))
            {
                try
                {
                    this._jiraRestApiService!.JiraAttachment.DeleteAttachment(attachment.Id);
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Deletes every attachment named like the requirement's description PDF, comparing names
    /// ignoring case, so for identifier "R-7" the name "description_orig_r-7.PDF" also matches.
    /// </summary>
    private void RemoveDescriptionAttachment(RestApiItem jiraIssue, Requirement requirement)
    {
        if (jiraIssue.Fields == null || !jiraIssue.Fields.ContainsKey("attachment"))
        {
            return;
        }

        if (jiraIssue.Fields["attachment"] is not IEnumerable<JiraAttachment> jiraAttachments || !jiraAttachments.Any())
        {
            return;
        }

        foreach (var attachment in jiraAttachments)
        {
            if (attachment.FileName.ToLower() == string.Format(DESCRIPTION_FILENAME_FORMAT, requirement.Identifier).ToLower())
            {
                try
                {
                    this._jiraRestApiService!.JiraAttachment.DeleteAttachment(attachment.Id);
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Wraps an issue as a synchronization item: Name from the summary field, TypeName from the
    /// string form of the issuetype field, and Fields set to the issue's field map.
    /// </summary>
    private static RestApiItem IssueToRestApiItem(JiraIssue issue)
    {
        return new RestApiItem
        {
            Name = GetIssueName(issue),
            Id = issue.Id,
            TypeName = GetIssueTypeName(issue),
            Fields = issue.Fields
        };
    }

    /// <summary>
    /// Registers a handler that moves the requirement to the "RequirementExportedToJira" state when
    /// the session operation completes; a failing state change is reported as a warning message
    /// instead of failing the export. Each call adds another handler.
    /// </summary>
    private static void AddExportedToJiraEvent(RiaSession session, Requirement requirement)
    {
        session.BeforeOperationCompletedEvent += (_, _) =>
        {
            try
            {
                StateHandler.ChangeState(session, requirement.Instance, "RequirementExportedToJira");
            }
            catch (Exception ex)
            {
                session.AddServerMessage(MessageType.Warning, ex.Message, ex.ToString(), true);
            }
        };
    }

    /// <summary>
    /// After properties are updated from an issue, dependency relationships are reconciled with the
    /// issue's links.
    /// </summary>
    protected override void AfterUpdateRequirementPropertyValuesUpdate(RiaSession session, Project context, Requirement requirement, RestApiItem issue)
    {
        UpdateRequiremntsDependsRships(session, context, requirement, issue);
    }

    /// <summary>
    /// Issue links are stored in the "issuelinks" property as a ';'-separated list of
    /// "issueId|linkType" entries. A dependency is deleted when its server requirement's "IssueId"
    /// appears in the stored links but not in the issue's new links: with stored
    /// "10001|Blocks;10002|Relates" and new "10001|Blocks", the dependency on the requirement with
    /// IssueId 10002 goes. The new link string then replaces the stored one.
    /// </summary>
    private static void UpdateRequiremntsDependsRships(RiaSession session, Project context, Requirement requirement, RestApiItem issue)
    {
        if (context == null)
        {
            return;
        }

        var currentIssueLinksProperties = requirement.Instance.GetPropertyValueAsString("issuelinks", context);

        string[] currentIssueLinks = currentIssueLinksProperties != null ? currentIssueLinksProperties.Split(';') : [];

        issue.Fields.TryGetValue("issuelinks", out var issueValue);

        string issueLinks = !string.IsNullOrEmpty(issueValue?.ToString()) ? issueValue.ToString() : string.Empty;

        string[] newIssueLinks = !string.IsNullOrEmpty(issueLinks) ? issueLinks.Split(';') : [];

        foreach (var dependsRship in requirement.DependsReqRships.ToList())
        {
            string serverRequirementIssueId;

            // When no links were stored before, no dependency is removed.
            if (currentIssueLinks.Any())
            {
                serverRequirementIssueId = dependsRship.ServerRequirement.Instance.GetPropertyValueAsString("IssueId", context);

                if (!string.IsNullOrEmpty(serverRequirementIssueId) && currentIssueLinks.Any(link => link.StartsWith($"{serverRequirementIssueId}|")))
                {
                    if (!newIssueLinks.Any(link => link.StartsWith($"{serverRequirementIssueId}|")))
                    {
                        // The foreach walks a snapshot, so removing from DependsReqRships is safe.
                        requirement.DependsReqRships.Remove(dependsRship);
                        session.Delete(dependsRship);
                    }
                }
            }
        }

        // The property type must exist before the value can be written.
        EnsureIssueLinksPropertyTypeExists(session, requirement);
        requirement.Instance.SetPropertyValueAsString(session, "issuelinks", issueLinks, context);
    }

    /// <summary>
    /// Newly created requirements only get the issue's link string stored; they have no earlier
    /// dependencies to reconcile.
    /// </summary>
    protected override void AfterUpdateRequirementPropertyValuesCreate(RiaSession session, Project context, Requirement requirement, RestApiItem issue)
    {
        UpdateOrCreateUserdefinedProperties(session, requirement, issue);
    }

    private static void UpdateOrCreateUserdefinedProperties(RiaSession session, Requirement requirement, RestApiItem issue)
    {
        if (issue.Fields.TryGetValue("issuelinks", out var issueValue))
        {
            string issueLinks = issueValue != null ? issueValue.ToString() : string.Empty;

            JiraExportImportHelper.UpdateOrCreateStringProperty(session, requirement, requirement.StereoType, "issuelinks", issueLinks);
        }
    }

    /// <summary>
    /// On-premise servers use the base conversion. On Cloud the RTF becomes an ADF document for the
    /// mapped field, and its media are appended to the requirement's list so that several rich text
    /// properties of one requirement collect their images together; conversion messages are passed
    /// on.
    /// </summary>
    protected override object ConvertRtf(Requirement requirement, RestApiArtifactPropertyMappingConfiguration propertyMapping, string propertyName, string rtf, List<string> synchronizationMessages)
    {
        if (!this._jiraRestApiService!.IsCloud)
        {
            return base.ConvertRtf(requirement, propertyMapping, propertyName, rtf, synchronizationMessages);
        }

        var adf = AdfConverter.RtfToAdf(rtf, propertyMapping.SourceKey, propertyName, out var adfMediaInfos, out var newSynchronizationMessages);
        if (this._requirementsWithAdfMediaInfos.TryGetValue(requirement.Id, out var currentAdfMediaInfos))
        {
            currentAdfMediaInfos.AddRange(adfMediaInfos);
        }
        else
        {
            this._requirementsWithAdfMediaInfos.Add(requirement.Id, adfMediaInfos);
        }

        synchronizationMessages.AddRange(newSynchronizationMessages);
        return adf;
    }

    /// <summary>
    /// After the export, outward issue links are brought in line with the requirements' dependency
    /// relationships.
    /// </summary>
    protected override void AfterExport(RiaSession session, Project project, List<Requirement> requirements)
    {
        this.LinkIssues(session, project, requirements);
    }

    /// <summary>
    /// For each requirement with an issue id, compares the issue's outward links with its
    /// dependency relationships. A relationship whose stereotype name without "JIRA_" and whose
    /// target issue id match an existing link consumes that link; otherwise a new link is created.
    /// Outward links left over are deleted. Failing to load link types aborts; failing to load one
    /// issue skips that requirement.
    /// </summary>
    private void LinkIssues(RiaSession session, Project project, List<Requirement> existingRequirements)
    {
        JiraIssueLinkTypes issueLinkTypes;

        try
        {
            issueLinkTypes = this._jiraRestApiService!.LinkIssueType.GetIssueLinkTypes();
        }
        catch (Exception ex)
        {
            _logger.Error("Could not query issue link types from Jira.", ex);
            throw new Exception(this.GetMessageExceptionString("JIRA_Export_Error_LinkIssues_LinkTypeQuery_Failed"), ex);
        }

        // With no link types on the server nothing can be matched, so links are left untouched.
        if (issueLinkTypes?.IssueLinkTypes == null || !issueLinkTypes.IssueLinkTypes.Any())
        {
            return;
        }

        foreach (var requirement in existingRequirements)
        {
            if (this.TryGetIssueId(project, requirement, out var currentIssueId))
            {
                JiraIssue currentIssue;

                try
                {
                    currentIssue = this._jiraRestApiService!.Issue.GetIssue(currentIssueId);
                }
                catch (Exception ex)
                {
                    // A failed fetch of one issue skips link synchronization for this requirement
                    // only.
                    _logger.Error($"Could not query issue {currentIssueId} from Jira.", ex);
                    continue;
                }

                if (currentIssue?.Fields == null || !currentIssue.Fields.ContainsKey("issuelinks"))
                {
                    continue;
                }

                if (currentIssue.Fields.TryGetDeserializedValues("issuelinks", out IEnumerable<JiraIssueLink>? issueLinksList))
                {
                    // Only outward links with a type take part; inward links are neither matched
                    // nor deleted.
                    var existingRequirementLinks = issueLinksList.Where(l => l.OutwardIssue != null && l.Type != null).ToList();

                    foreach (var dependsReqRship in requirement.DependsReqRships)
                    {
                        if (this.TryGetIssueId(project, dependsReqRship.ServerRequirement, out var serverRequirementJiraId))
                        {
                            // For example stereotype "JIRA_Blocks" gives the link type name
                            // "Blocks".
                            var issueLinkTypeName = dependsReqRship.StereoType.Name.Replace("JIRA_", "");

                            if (!string.IsNullOrEmpty(issueLinkTypeName))
                            {
                                var toRemove = existingRequirementLinks.FirstOrDefault(l => l.Type.Name == issueLinkTypeName &&
                                                                                            l.OutwardIssue.Id == serverRequirementJiraId);

                                if (toRemove is not null)
                                {
                                    // Removing the matched link keeps it out of the deletion loop
                                    // below.
                                    existingRequirementLinks.Remove(toRemove);
                                    continue;
                                }

                                this.LinkIssues(project, dependsReqRship, issueLinkTypes, currentIssueId);
                            }
                        }
                    }

                    foreach (var jiraIssueLink in existingRequirementLinks)
                    {
                        this._jiraRestApiService.LinkIssue.DeleteIssueLink(jiraIssueLink.Id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates one link from the current issue to the relationship's target issue. It returns
    /// without doing anything when the stereotype name gives no type name, when Jira has no link
    /// type with exactly that name or when the target requirement has no issue id; a failed request
    /// throws an error of the form "&lt;message&gt;|&lt;currentId&gt;|&lt;otherId&gt;".
    /// </summary>
    private void LinkIssues(Project currentProject, DependsReqRship dependsReqRship, JiraIssueLinkTypes issueLinkTypes, string currentIssueId)
    {
        var issueLinkTypeName = dependsReqRship.StereoType.Name.Replace("JIRA_", "");

        if (string.IsNullOrEmpty(issueLinkTypeName))
        {
            return;
        }

        var issueLinkType = issueLinkTypes.IssueLinkTypes.FirstOrDefault(type => type.Name == issueLinkTypeName);

        if (issueLinkType == null)
        {
            return;
        }

        if (!this.TryGetIssueId(currentProject, dependsReqRship.ServerRequirement, out var otherIssueId))
        {
            return;
        }

        try
        {
            var link = CreateLinkIssueRequest(issueLinkType, currentIssueId, otherIssueId);
            this._jiraRestApiService!.LinkIssue.LinkIssues(link);
        }
        catch (Exception ex)
        {
            _logger.Error($"Could not link {currentIssueId} and {otherIssueId} issues.", ex);
            throw new Exception($"{this.GetMessageExceptionString("JIRA_Export_Error_LinkIssues_Create_Failed")}|{currentIssueId}|{otherIssueId}", ex);
        }
    }

    /// <summary>
    /// The current issue is the inward end and the target the outward end, matching the outward
    /// issue id that LinkIssues compares against.
    /// </summary>
    private static JiraLinkIssueRequest CreateLinkIssueRequest(JiraIssueLinkType issueType, string currentIssueId, string otherIssueId)
    {
        var link = new JiraLinkIssueRequest();
        var inwardIssue = new JiraIssueRef();
        var outwardIssue = new JiraIssueRef();

        inwardIssue.Id = currentIssueId;
        outwardIssue.Id = otherIssueId;

        link.InwardIssue = inwardIssue;
        link.OutwardIssue = outwardIssue;
        link.Type = issueType;

        return link;
    }

    /// <summary>
    /// Reads the issue id from the requirement property named by _restApiItemIdPropertyName in the
    /// given project; an empty value or any exception while reading yields false.
    /// </summary>
    private bool TryGetIssueId(Project currentProject, Requirement requirement, out string issueKey)
    {
        issueKey = null;

        try
        {
            issueKey = requirement.Instance.GetPropertyValueAsString(this._restApiItemIdPropertyName, currentProject);
            return !string.IsNullOrEmpty(issueKey);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Runs the import follow-ups in order: dependencies from issue links, parent keys, attachments
    /// when enabled, and finally a deferred change to the "RequirementImportedFromJira" state per
    /// imported requirement, where a failure becomes a warning message.
    /// </summary>
    protected override void AfterImport(RiaSession session, RestApiConfiguration configuration, IEnumerable<RestApiItem> restApiItems,
        Dictionary<string, Requirement> importedRequirementsByRestApiItemId)
    {
        SetRequirementDependencies(session, importedRequirementsByRestApiItemId);
        SetParentIssueKey(session, configuration, restApiItems, importedRequirementsByRestApiItemId);

        if (configuration.IsAttachmentSynchronizationEnabled)
        {
            ImportAttachments(session, configuration, restApiItems, importedRequirementsByRestApiItemId);
        }

        foreach (var importRequirement in importedRequirementsByRestApiItemId.Values)
        {
            // The foreach variable is a fresh variable per iteration in C#, so every handler
            // changes the state of its own requirement.
            session.BeforeOperationCompletedEvent += (_, _) =>
            {
                try
                {
                    StateHandler.ChangeState(session, importRequirement.Instance, "RequirementImportedFromJira");
                }
                catch (Exception ex)
                {
                    session.AddServerMessage(MessageType.Warning, ex.Message, ex.ToString(), true);
                }
            };
        }
    }

    /// <summary>
    /// Stores each imported issue's parent value as a string in the requirement's "ParentIssueKey"
    /// property, which AddParentIssueKey reads on export. The property type is created on demand;
    /// issues without a "parent" field or without an imported requirement are skipped.
    /// </summary>
    private void SetParentIssueKey(RiaSession session, RestApiConfiguration configuration, IEnumerable<RestApiItem> restApiItems,
        Dictionary<string, Requirement> importedRequirementsByRestApiItemId)
    {
        var reqStereoType = session.GetGlobalStereoTypeByType(typeof(Requirement));
        if (reqStereoType == null)
        {
            throw new Exception(GetMessageExceptionString("Synchronization_Error_StereoTypeNotFound", "Requirement"));
        }

        _ = reqStereoType.GetOrCreatePropertyType(session, "ParentIssueKey", PropertyTypeType.PTT_STRINGPROPERTY, configuration.Project);

        foreach (var jiraIssue in restApiItems)
        {
            if (jiraIssue.Fields.TryGetValue("parent", out var parent))
            {
                if (importedRequirementsByRestApiItemId.TryGetValue(jiraIssue.Id, out var requirement))
                {
                    requirement.CastToIElement().SetPropertyValueAsString(session, "ParentIssueKey", parent?.ToString(), configuration.Project);
                }
            }
        }
    }

    /// <summary>
    /// Copies Jira attachments into file products under the configured directory and links them to
    /// the imported requirements, then deletes relationships whose attachment is gone from Jira.
    /// Without a target directory nothing is imported; embedded images are skipped.
    /// </summary>
    private void ImportAttachments(RiaSession session, RestApiConfiguration configuration, IEnumerable<RestApiItem> restApiItems, Dictionary<string, Requirement> importedRequirementsByRestApiItemId)
    {
        if (configuration.DirectoryProduct == null)
        {
            return;
        }

        var requirementAttachRshipStereoType = session.GetGlobalStereoTypeByType(typeof(RequirementAttachRship));
        if (requirementAttachRshipStereoType == null)
        {
            throw new Exception(GetMessageExceptionString("Synchronization_Error_StereoTypeNotFound", "RequirementAttachRship"));
        }

        requirementAttachRshipStereoType.GetOrCreatePropertyType(session, "JiraId", PropertyTypeType.PTT_STRINGPROPERTY, configuration.Project);

        foreach (var restApiItem in restApiItems)
        {
            if (!restApiItem.Fields.TryGetValue("attachment", out var value))
            {
                continue;
            }

            if (value is not IEnumerable<JiraAttachment> jiraAttachments)
            {
                continue;
            }

            if (!importedRequirementsByRestApiItemId.TryGetValue(restApiItem.Id, out var importedRequirement))
            {
                continue;
            }

            foreach (var jiraAttachment in jiraAttachments)
            {
                if (jiraAttachment.FileName?.StartsWith(AdfConverterConstants.ImagePrefix) == true)
                {
                    continue;
                }

                this.CreateOrUpdateFileProduct(session, configuration, requirementAttachRshipStereoType, importedRequirement, jiraAttachment);
            }

            RemoveUnsychronizedAttachRships(session, configuration, jiraAttachments, importedRequirement);
        }
    }

    /// <summary>
    /// Resolves one Jira attachment to a relationship: one already carrying its id gets its file
    /// content updated; otherwise a file in the directory with the same name and MD5 checksum is
    /// reused or a new file is created, and a relationship is tagged with the attachment id. The
    /// description PDF produced by export is not imported.
    /// </summary>
    private void CreateOrUpdateFileProduct(RiaSession session, RestApiConfiguration configuration, IStereoType requirementAttachRshipStereoType, Requirement importedRequirement
        , JiraAttachment jiraAttachment)
    {
        try
        {
            using var jiraFile = this._jiraRestApiService!.JiraAttachment.GetAttachmentContent(jiraAttachment);
            var existingRship = importedRequirement.RequirementAttachRships.FirstOrDefault(rship => rship.CastToIElement().GetPropertyValueAsString("JiraId", configuration.Project) == jiraAttachment.Id);

            if (existingRship != null)
            {
                IcsFileService.UpdateExistingFileProduct(session, existingRship.FileProduct, jiraFile);
                return;
            }

            var existingFileProducts = configuration.DirectoryProduct.OwnedElements
                .Where(e => e is FileProduct)
                .Select(e => e as FileProduct);

            using var MD5 = System.Security.Cryptography.MD5.Create();

            // The download is copied into memory so it can be hashed and then read again to create
            // the file.
            var ms = new MemoryStream();
            jiraFile.CopyTo(ms);
            ms.Position = 0;

            // The checksum is the hash as upper-case hex pairs joined by dashes; bytes 0x0A and
            // 0xFF give "0A-FF".
            var jiraAttachmentChecksum = BitConverter.ToString(MD5.ComputeHash(ms));
            // Rewound after hashing so a new file product receives the whole content.
            ms.Position = 0;

            FileProduct? synchronizedFile = existingFileProducts.FirstOrDefault(f => f.Name == jiraAttachment.FileName && f.Checksum == jiraAttachmentChecksum);

            if (jiraAttachment.FileName.ToLower() == string.Format(DESCRIPTION_FILENAME_FORMAT, importedRequirement.Identifier).ToLower())
            {
                return;
            }

            if (synchronizedFile == null)
            {
                synchronizedFile = IcsFileService.CreateFileProductWithNameCheck(session, jiraAttachment.FileName, ms, configuration.DirectoryProduct);
            }
            else
            {
                // When the reused file is already attached to this requirement, only the
                // attachment id is recorded on that relationship instead of adding a second one.
                var existingRshipWithAttachRshipType = importedRequirement.RequirementAttachRships
                    .FirstOrDefault(rship => rship.FileProduct == synchronizedFile);

                if (existingRshipWithAttachRshipType != null)
                {
                    existingRshipWithAttachRshipType.CastToIElement().SetPropertyValueAsString(session, "JiraId", jiraAttachment.Id, configuration.Project);
                    session.SaveOrUpdate(existingRshipWithAttachRshipType);
                    return;
                }
            }

            // Otherwise a new relationship from the requirement to the file is created and tagged
            // with the Jira attachment id.
            var attachRship = new RequirementAttachRship(session);
            attachRship.SetOwnerWrapper(importedRequirement);
            attachRship.Requirement = importedRequirement;
            attachRship.FileProduct = synchronizedFile;
            attachRship.Name = string.Empty;
            attachRship.StereoType = requirementAttachRshipStereoType;

            attachRship.CastToIElement().SetPropertyValueAsString(session, "JiraId", jiraAttachment.Id, configuration.Project);
            session.SaveOrUpdate(attachRship);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Deletes the requirement's attachment relationships whose stored JiraId is not among the
    /// issue's current attachment ids.
    /// </summary>
    private static void RemoveUnsychronizedAttachRships(RiaSession session, RestApiConfiguration configuration, IEnumerable<JiraAttachment> jiraAttachments, Requirement importedRequirement)
    {
        var jiraAttachmentIds = jiraAttachments.Select(x => x.Id).ToList();
        Func<RequirementAttachRship, bool> rshipRemovalFilter =
            (rship) => !jiraAttachmentIds.Contains(rship.CastToIElement().GetPropertyValueAsString("JiraId", configuration.Project));

        // ToList takes a snapshot so the deletions do not disturb the enumeration.
        foreach (var attachRship in importedRequirement.RequirementAttachRships.Where(rshipRemovalFilter).ToList())
        {
            session.Delete(attachRship);
        }
    }

    /// <summary>
    /// Builds a name lookup of the dependency stereotype and its sub-stereotypes for the current
    /// context, where the first sub-stereotype with a given name wins and the base stereotype is
    /// stored under "DependsReqRship", then creates and prunes dependencies for each imported
    /// requirement.
    /// </summary>
    private void SetRequirementDependencies(RiaSession session, Dictionary<string, Requirement> importedRequirements)
    {
        var dependsRshipStereoType = session.GetGlobalStereoTypeByType(typeof(DependsReqRship));
        var dependencySubStereoTypesFromDb =
            dependsRshipStereoType.GetAllSubStereoTypesForContext(session, session.GetContextOrDefault());
        var dependencySubStereoTypesAsDictionary = new Dictionary<string, IStereoType>();

        foreach (var subStereoType in dependencySubStereoTypesFromDb)
        {
            if (!dependencySubStereoTypesAsDictionary.ContainsKey(subStereoType.Name))
            {
                dependencySubStereoTypesAsDictionary.Add(subStereoType.Name, subStereoType);
            }
        }

        dependencySubStereoTypesAsDictionary.Add("DependsReqRship", dependsRshipStereoType);

        foreach (var issueAsRequirement in importedRequirements.Values)
        {
            SetRequirementDependency(session, issueAsRequirement, importedRequirements, dependencySubStereoTypesAsDictionary);
        }
    }

    /// <summary>
    /// Reads the requirement's "issuelinks" string, creates a dependency for each non-empty
    /// "issueId|linkType" entry and then deletes "JIRA_" dependencies that no entry supports.
    /// </summary>
    private void SetRequirementDependency(RiaSession session, Requirement issueAsRequirement, Dictionary<string, Requirement> importedRequirements, Dictionary<string,IStereoType> dependencySubStereoTypesAsDictionary)
    {
        EnsureIssueLinksPropertyTypeExists(session, issueAsRequirement);
        var issueLinksProperty = issueAsRequirement.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name == "issuelinks");

        string[] linkedIssuesAsArray = issueLinksProperty != null ? issueLinksProperty.ValueAsString.Split(';') : null;

        if (linkedIssuesAsArray == null)
        {
            return;
        }

        foreach (var issueLink in linkedIssuesAsArray.Where(liaa => !string.IsNullOrEmpty(liaa)))
        {
            CreateRequirementDependency(session, importedRequirements, issueAsRequirement, issueLink, dependencySubStereoTypesAsDictionary);
        }

        RemoveUnsynchronizedDependsRships(session, issueAsRequirement, importedRequirements, dependencySubStereoTypesAsDictionary, linkedIssuesAsArray);
    }

    /// <summary>
    /// Collects the target requirement id and stereotype of the parsed link entries as pairs, then
    /// deletes the dependencies whose stereotype name starts with "JIRA_" and whose pair is not
    /// among them; dependencies with other stereotypes are kept.
    /// </summary>
    private static void RemoveUnsynchronizedDependsRships(
        RiaSession session,
        Requirement issueAsRequirement,
        Dictionary<string, Requirement> importedRequirements,
        Dictionary<string, IStereoType> dependencySubStereoTypesAsDictionary,
        string[] linkedIssuesAsArray)
    {
        var syncedLinks = new List<KeyValuePair<long, IStereoType>>();

        foreach (var issueLink in linkedIssuesAsArray.Where(liaa => !string.IsNullOrEmpty(liaa)))
        {
            var issueLinkParts = issueLink.Split('|');
            
            if (issueLinkParts.Length != 2)
            {
                return;
            }

            if (!importedRequirements.TryGetValue(issueLinkParts[0], out var requirementToLink))
            {
                return;
            }

            var syncedLinkType = GetOrCreateStereoTypeForDependencies(session, issueLinkParts[1], dependencySubStereoTypesAsDictionary);
            syncedLinks.Add(new KeyValuePair<long, IStereoType>(requirementToLink.Id, syncedLinkType));
        }


        foreach (var dependsRship in issueAsRequirement.DependsReqRships.Where(rship => rship.StereoType?.Name != null && rship.StereoType.Name.StartsWith("JIRA_")))
        {
            if (!syncedLinks.Any(kvp => kvp.Key == dependsRship.ServerRequirement?.Id && kvp.Value == dependsRship.StereoType))
            {
                session.Delete(dependsRship);
            }
        }
    }

    /// <summary>
    /// Turns one entry such as "10002|Blocks" into a dependency on the requirement imported from
    /// issue 10002 with the "JIRA_Blocks" stereotype. Entries that do not split into exactly two
    /// parts or point to an issue that was not imported are ignored, an identical dependency is not
    /// created twice, and one rejected by validation as recursive is logged instead of created.
    /// </summary>
    private void CreateRequirementDependency(
        RiaSession session, 
        Dictionary<string, Requirement> importedRequirements, 
        Requirement issueAsRequirement, 
        string issueLink, 
        Dictionary<string, IStereoType> dependencySubStereoTypesAsDictionary)
    {
        if (string.IsNullOrEmpty(issueLink))
        {
            return;
        }

        var issueLinkParts = issueLink.Split('|');
        if (issueLinkParts.Length != 2)
        {
            return;
        }

        if (!importedRequirements.TryGetValue(issueLinkParts[0], out var requirementToLink))
        {
            return;
        }

        var stereoType = GetOrCreateStereoTypeForDependencies(session, issueLinkParts[1], dependencySubStereoTypesAsDictionary);

        if (issueAsRequirement.DependsReqRships.Any(dep => dep.ServerRequirement.Id == requirementToLink.Id && dep.StereoType == stereoType))
        {
            return;
        }

        if (!DependsReqRshipValidation.ValidateBeforeCreation(issueAsRequirement, requirementToLink))
        {
            var message = GetMessageExceptionString(
                "JiraSynchronization_Import_Error_IssueLinks_RecursiveDependency",
                issueAsRequirement.Name,
                requirementToLink.Name);

            AddLogEntry(session, false, issueAsRequirement, null, RestApiSynchronisationResultKind.CannotCreateDependsDependency, message, null); 
            
            return;
        }

        // The importing requirement is both parent and client; the linked requirement is the
        // server.
        var newDependsReqRship = new DependsReqRship(session)
        {
            Name = string.Empty,
            ParentRequirement = issueAsRequirement,
            ClientRequirement = issueAsRequirement,
            ServerRequirement = requirementToLink,
            StereoType = stereoType
        };

        session.SaveOrUpdate(newDependsReqRship);
    }

    /// <summary>
    /// Returns the dependency stereotype named "JIRA_" plus the link type name, so "Blocks" gives
    /// "JIRA_Blocks", creating it as a project-context sub-stereotype of the base dependency
    /// stereotype when missing. New stereotypes are added to the lookup so later links of the same
    /// type in this run reuse them.
    /// </summary>
    private static IStereoType GetOrCreateStereoTypeForDependencies(RiaSession session, string issueLinkTypeName, Dictionary<string, IStereoType> dependencySubStereoTypesAsDictionary)
    {
        const string issueLinkTypeNamePrefix = "JIRA_";

        if (dependencySubStereoTypesAsDictionary.TryGetValue($"{issueLinkTypeNamePrefix}{issueLinkTypeName}", out var syncedDependsRshipStereoType))
        {
            return syncedDependsRshipStereoType;
        }

        if (!dependencySubStereoTypesAsDictionary.TryGetValue("DependsReqRship", out var dependsRshipStereoType))
        {
            dependsRshipStereoType = session.GetGlobalStereoTypeByType(typeof(DependsReqRship));
        }

        syncedDependsRshipStereoType = new IStereoType
        {
            Name = $"{issueLinkTypeNamePrefix}{issueLinkTypeName}",
            SuperStereotype = dependsRshipStereoType,
            ObjectiFType = string.Empty,
            InStepType = string.Empty,
            ContextKind = StereoTypeContextKind.Project,
            ParentAsProject = session.GetProject(),
            Selectable = true,
            Visible = true
        };

        session.SaveOrUpdate(syncedDependsRshipStereoType);
        dependencySubStereoTypesAsDictionary.Add($"{issueLinkTypeNamePrefix}{issueLinkTypeName}", syncedDependsRshipStereoType);
        return syncedDependsRshipStereoType;
    }

    /// <summary>
    /// Empty string when the issue, its fields or its summary are missing.
    /// </summary>
    private static string GetIssueName(JiraIssue jiraIssue)
    {
        if (jiraIssue?.Fields == null)
        {
            return string.Empty;
        }
        if (!jiraIssue.Fields.TryGetValue("summary", out var value) || value == null)
        {
            return string.Empty;
        }
        return value.ToString();
    }

    /// <summary>
    /// Same fallback as GetIssueName; otherwise the result is whatever string form the issuetype
    /// value has.
    /// </summary>
    private static string GetIssueTypeName(JiraIssue jiraIssue)
    {
        if (jiraIssue?.Fields == null)
        {
            return string.Empty;
        }
        if (!jiraIssue.Fields.TryGetValue("issuetype", out var value) || value == null)
        {
            return string.Empty;
        }
        return value.ToString();
    }

    /// <summary>
    /// Creates the "issuelinks" large-string property type in the requirement's context if missing;
    /// warning 618 flags use of an obsolete member and is silenced only around this call.
    /// </summary>
    private static void EnsureIssueLinksPropertyTypeExists(RiaSession session, Requirement issueAsRequirement)
    {
#pragma warning disable 618
        issueAsRequirement.StereoType.GetOrCreatePropertyType(session, "issuelinks", PropertyTypeType.PTT_LARGESTRINGPROPERTY,
            session.GetContext(issueAsRequirement.Instance.CastToIElement()));
#pragma warning restore 618
    }

    /// <summary>
    /// Formats a date for Jira as UTC text. Null returns null; the default DateTime is not
    /// converted and gives "0001-01-01T00:00:00.000+0000". Other values go through ToUniversalTime,
    /// which treats an Unspecified kind as local time, and are written to the second with
    /// milliseconds fixed at ".000" and offset "+0000".
    /// </summary>
    protected override object GetCompatibleDateTimeObject(DateTime? dateTimeToConvert)
    {
        if (!dateTimeToConvert.HasValue)
        {
            return null;
        }

        DateTime javascriptUtcTicksBeginn = default(DateTime);

        if (dateTimeToConvert.HasValue && dateTimeToConvert.Value != default(DateTime))
        {
            javascriptUtcTicksBeginn = dateTimeToConvert.Value.ToUniversalTime();
        }

        // Convert DateTime to ISO 8601 format using the sortable format specifier
        return $"{javascriptUtcTicksBeginn:s}.000+0000";
    }
}
